/*
 * Reads and writes the main program version held in update\version.xml under the current
 * directory. Init copies the text of the first mainversion element into memory, and
 * GetProgramVersion returns that value, or an empty string until Init finds one. SetProgramVersion
 * rewrites the whole file as a versions root with a single mainversion child, creating the folder
 * if needed. It does not change the in-memory value, so GetProgramVersion reflects a new version
 * only after a later Init. Load and save errors are logged rather than thrown.
 */
using Prironor.Log;
using System;
using System.IO;
using System.Xml;

namespace Prironor.Main
{
    class ProgramVersionMng
    {
        string programVersion; //主程序版本
        string versionFilePath; //版本文件夹

        string versionFileName; //版本文件名
        public ProgramVersionMng()
        {
            versionFilePath = Environment.CurrentDirectory + "\\update";
            versionFileName = "version.xml";

            programVersion = string.Empty;
        }

        public void Init()
        {

            //检查维护版本文件
            string fileName = versionFilePath + "\\" + versionFileName;
            if (File.Exists(fileName))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(fileName); //加载版本文件
                    // GetElementsByTagName searches all descendants, so mainversion need not be a
                    // direct child of the root. Only the first match is used.
                    XmlNodeList node = doc.DocumentElement.GetElementsByTagName("mainversion");
                    if (node != null && node.Count > 0)
                    {
                        programVersion = node[0].InnerText;
                    }
                }
                catch (Exception ex)
                {
                    NLogger.LogSysInfo(ex.Message, "");
                }
            }
        }

        /// <summary>
        /// 获取程序版本
        /// </summary>
        public string GetProgramVersion()
        {
            return programVersion;
        }

        /// <summary>
        /// 设置程序版本
        /// </summary>
        public void SetProgramVersion(string version)
        {
            try
            {
                XmlDocument xdoc =new XmlDocument();
                XmlDeclaration xdec = xdoc.CreateXmlDeclaration("1.0", "UTF-8", null);   //创建一个声明节点
                xdoc.AppendChild(xdec);       //将声明节点加到XML文档中
                XmlElement root = xdoc.CreateElement("", "versions", "");  //新建个节点
                xdoc.AppendChild(root);       //将新建的节点加到XMl文档中
                XmlElement versionNode = xdoc.CreateElement("mainversion");  //新建个节点
                versionNode.InnerText = version;
                root.AppendChild(versionNode);       //将新建的节点加到XMl文档中

                //检查文件目录，不存在则创建
                if (!Directory.Exists(versionFilePath))
                {
                    Directory.CreateDirectory(versionFilePath);
                }
                // Save replaces any existing file, so other content that was in version.xml is
                // lost.
                xdoc.Save(versionFilePath + "\\" + versionFileName); //将XML文档保存到本地的XML文件中
            }
            catch (Exception e)
            {
                NLogger.LogSysError("保存算法单配置失败" + e.Message, "");
            }
        }
    }
}
