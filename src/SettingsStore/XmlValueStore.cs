/*
 * Keeps one string value in an XML file inside a folder under the current directory. LoadValue
 * reads the first element with a given tag name into memory, and GetValue returns that in-memory
 * copy. SaveValue writes a fresh file holding only a declaration, a root element and that one
 * element.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;

namespace SettingsStore
{
    class XmlValueStore
    {
        /// <summary>
        /// The constructor resets this to an empty string, so GetValue returns empty rather than
        /// null until a value is loaded.
        /// </summary>
        private string sGUID=null;

        private string dirPath;

        private string fileName;

        public XmlValueStore()
        {
            dirPath = System.Environment.CurrentDirectory + Localizer.StringTable.GetString(1020);
            fileName = Localizer.StringTable.GetString(1038);
            sGUID = string.Empty;
        }

        public void LoadValue()
        {
            string fullPath = dirPath + Localizer.StringTable.GetString(890) + fileName;
            if (File.Exists(fullPath))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    // With no resolver, DTDs and other external resources referenced by the file
                    // are not fetched while loading.
                    document.XmlResolver = null;
                    document.Load(fullPath);
                    // GetElementsByTagName searches all descendants, so the first matching element
                    // anywhere in the document is used; with no match the previous value is kept.
                    XmlNodeList list = document.DocumentElement.GetElementsByTagName(Localizer.StringTable.GetString(1064));
                    if (list!=null && list.Count>0)
                    {
                        sGUID = list[0].InnerText;
                    }
                }
                catch (Exception ex)
                {
                    Prironor.Log.NLogger.LogSysInfo(ex.Message, "");
                }
            }
        }
        public string GetValue()
        {
            return sGUID;
        }
        /// <summary>
        /// Replaces the whole file rather than editing it and leaves the in-memory value unchanged,
        /// so GetValue returns the old value until LoadValue runs again. Any failure, including
        /// creating the folder, is logged and not rethrown.
        /// </summary>
        public void SaveValue(string sguid)
        {
            try
            {
                XmlDocument xd = new XmlDocument();
                XmlDeclaration xndec = xd.CreateXmlDeclaration(Localizer.StringTable.GetString(1090), Localizer.StringTable.GetString(1100), null);
                xd.AppendChild(xndec);
                XmlElement xe1 = xd.CreateElement("", Localizer.StringTable.GetString(1114), "");
                xd.AppendChild(xe1);
                XmlElement guid = xd.CreateElement(Localizer.StringTable.GetString(1064));
                guid.InnerText = sguid;
                xe1.AppendChild(guid);
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                xd.Save(dirPath + Localizer.StringTable.GetString(890) + fileName);
            }
            catch (Exception e)
            {
                Prironor.Log.NLogger.LogSysError(Localizer.StringTable.GetString(1134) + e.Message, "");
            }
        }
    }
}
