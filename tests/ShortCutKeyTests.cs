/*
 * Checks that ShortCutKeyManager ties each modifier and key pair to one owner. The first
 * registrant gets 0, and a second registrant of the same pair gets 1, while the same key under
 * another modifier is still free. Only the owner's unregistration succeeds, and it frees the pair.
 * The handler's answer to a key press is never used.
 */
using System.Windows.Input;
using Prironor.DataModel.Interface;
using Xunit;

namespace Prironor.Main.Tests
{
    public class ShortCutKeyTests
    {
        private class Handler : IShortCutKeySpi
        {
            public bool OnShortCutKey(ModifierKeys modifier, Key key, object param)
            {
                return true;
            }
        }

        [Fact]
        public void FirstRegistrationWinsAndOnlyItsRegistrantRemovesIt()
        {
            var manager = new ShortCutKeyManager();
            var first = new Handler();
            var second = new Handler();

            Assert.Equal(0, manager.RegistHotKey(first, ModifierKeys.Control, Key.D1, "a"));
            Assert.Equal(1, manager.RegistHotKey(second, ModifierKeys.Control, Key.D1, "b"));
            Assert.Equal(0, manager.RegistHotKey(second, ModifierKeys.Alt, Key.D1, "b"));

            Assert.Equal(1, manager.UnRegistHotKey(second, ModifierKeys.Control, Key.D1));
            Assert.Equal(0, manager.UnRegistHotKey(first, ModifierKeys.Control, Key.D1));
            Assert.Equal(0, manager.RegistHotKey(second, ModifierKeys.Control, Key.D1, "b"));
        }
    }
}
