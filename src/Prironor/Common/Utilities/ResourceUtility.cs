using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Prironor.Common.Utilities
{
    /// <summary>
    /// The texts of the language file Lang\&lt;language&gt;.xml beside the program. A key gives the same
    /// string instance every time.
    /// </summary>
    public static class ResourceUtility
    {
        private static readonly Lazy<Dictionary<string, string>> texts = new Lazy<Dictionary<string, string>>(() =>
            XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang", LangManager.Language + ".xml"))
                .Elements("String").ToDictionary(x => (string)x.Attribute("Key"), x => x.Value));

        public static IDictionary<string, string> Texts
        {
            get { return texts.Value; }
        }

        /// <summary>A key missing from the file gives the key itself.</summary>
        public static string LoadString(string key)
        {
            string text;
            return texts.Value.TryGetValue(key, out text) ? text : key;
        }
    }

    public static class LangManager
    {
        /// <summary>The language of the language file that the program ships.</summary>
        public const string Language = "zh-CN";

        public static bool IsChineseLang()
        {
            return Language.StartsWith("zh");
        }
    }
}
