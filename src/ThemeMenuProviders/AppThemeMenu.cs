/*
 * Wraps each theme from ThemeManager.AppThemes in a ThemeMenuData once, when the class is first
 * used, and serves that cached list through AppThemes.
 */
using System.Collections.Generic;
using System.Linq;
using Mt.Common.Utilities;
using Prironor.Main.ViewModel;

namespace ThemeMenuProviders
{
    internal class AppThemeMenu
    {
        static AppThemeMenu()
        {
            // ToList builds the list right away, so themes added to ThemeManager.AppThemes later
            // do not show up here.
            AppThemeMenu.themes = (from x in ThemeManager.AppThemes select new ThemeMenuData(x)).ToList<ThemeMenuData>();
        }

        public static IEnumerable<ThemeMenuData> AppThemes
        {
            get
            {
                return AppThemeMenu.themes;
            }
        }

        private static List<ThemeMenuData> themes;
    }
}
