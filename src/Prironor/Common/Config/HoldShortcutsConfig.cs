/*
 * Holds the position shortcut keys, which ConfigManager saves to XML and defaults to two
 * percent-based keys.
 */
using System.Collections.Generic;
using Prironor.DataModel.Common;

namespace Prironor.Common.Config
{
    /// <summary>The shortcut keys that act on positions.</summary>
    public class HoldShortcutsConfig : IDefaultConfig
    {
        public List<HoldOperation> HoldOperations { get; set; } = new List<HoldOperation>();

        /// <summary>F1 closes the whole position, F2 half of it.</summary>
        public List<HoldOperation> GetDefault()
        {
            return new List<HoldOperation>
            {
                new HoldOperation { Key = "F1", Offset = 1, Mode = HoldOperationMode.Percent, Value = 100, IsChecked = true },
                new HoldOperation { Key = "F2", Offset = 1, Mode = HoldOperationMode.Percent, Value = 50, IsChecked = true }
            };
        }

        public void SetDefault()
        {
            // GetDefault builds a new list on each call, so edits to it never change later
            // defaults.
            HoldOperations = GetDefault();
        }
    }
}
