/*
 * Maps a modifier-plus-key combination to a handler and a parameter, and dispatches WPF
 * PreviewKeyDown events from joined elements to that handler. Registration is first come:
 * registering a taken combination returns 1 and keeps the earlier entry, while success returns 0.
 * Unregistering succeeds only for the same handler object that registered. OnKeyDown ignores
 * events that are already handled or that come from a TextBox, and marks an event handled only
 * when the handler returns true.
 */
using Prironor.DataModel.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Prironor.Main
{
    class ShortCutKeyManager:IShortCutKeyApi
    {
        private ConcurrentDictionary<KeyValuePair<ModifierKeys, Key>, KeyValuePair<IShortCutKeySpi, Object>> shortcutKeys;

        public ShortCutKeyManager() {
            shortcutKeys = new ConcurrentDictionary<KeyValuePair<ModifierKeys, Key>, KeyValuePair<IShortCutKeySpi, Object>> ();
        }

        #region public ...

        public void JoinUIElement(UIElement uiElement) {
            // Removing the handler before adding it keeps repeated joins of the same element from
            // firing OnKeyDown twice.
            uiElement.PreviewKeyDown -= OnKeyDown;
            uiElement.PreviewKeyDown += OnKeyDown;  //注册KeyDown
        }

        public void UnJoinUIElement(UIElement uiElement) {
            uiElement.PreviewKeyDown -= OnKeyDown;
        }

        public int RegistHotKey(IShortCutKeySpi register, ModifierKeys modifier, Key key, Object param)
        {
            KeyValuePair<ModifierKeys, Key> pair = new KeyValuePair<ModifierKeys, Key>(modifier, key);
            KeyValuePair<IShortCutKeySpi, Object> tmpPair = new KeyValuePair<IShortCutKeySpi, Object>();
            if (shortcutKeys.TryGetValue(pair, out tmpPair))
            {
                return 1;
            }
            else {

                shortcutKeys.TryAdd(pair, new KeyValuePair<IShortCutKeySpi, Object>(register, param));
                return 0;
            }
        }


        public int UnRegistHotKey(IShortCutKeySpi register, ModifierKeys modifier, Key key)
        {
            KeyValuePair<ModifierKeys, Key> pair = new KeyValuePair<ModifierKeys, Key>(modifier, key);
            KeyValuePair<IShortCutKeySpi, Object> tmpPair = new KeyValuePair<IShortCutKeySpi, Object>();
            // Comparing by reference stops one handler from removing a combination another handler
            // owns; that case returns 1.
            if (shortcutKeys.TryGetValue(pair, out tmpPair) && tmpPair.Key == register)
            { //必须判断一下是否已注册过
                shortcutKeys.TryRemove(pair, out tmpPair);
                return 0;
            }
            else {
                return 1;
            }
        }
        #endregion

        #region private ...

        //处理keydown
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            // Keystrokes typed into a TextBox pass through untouched, so shortcuts never interfere
            // with text entry there.
            if (e.OriginalSource is TextBox)
                return;
            Console.WriteLine("ShortCutKeyManager KeyDown");

            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // Alt+F is looked up as (Alt, F).
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            KeyValuePair<IShortCutKeySpi, Object> spiKv;
            // The current modifier state must match exactly: Ctrl+Shift+S does not trigger a
            // Ctrl+S registration.
            bool isFind = shortcutKeys.TryGetValue(new KeyValuePair<ModifierKeys, Key>(Keyboard.Modifiers, key), out spiKv);
            if (isFind)
            {
                if(spiKv.Key.OnShortCutKey(Keyboard.Modifiers, key, spiKv.Value))
                {
                    e.Handled = true;
                }
            }
        }
        #endregion
    }
}
