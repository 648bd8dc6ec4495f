using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Prironor.Log;

namespace Prironor.Common.Utilities
{
    public static class FileUtility
    {
        /// <summary>
        /// Deletes the files in the folder and its subfolders that were last written before the
        /// date. A missing folder is left alone.
        /// </summary>
        public static void DeleteFiles(string path, DateTime date)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                try
                {
                    if (File.GetLastWriteTime(file) < date)
                    {
                        File.Delete(file);
                    }
                }
                catch (Exception ex)
                {
                    NLogger.LogSysInfo(ex.Message, "DeleteFiles");
                }
            }
        }

        /// <summary>Puts the files into one new zip file, each under its folder's name.</summary>
        public static void ZipFiles(List<FileInfo> files, string zipFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(zipFile)));
            File.Delete(zipFile);
            using (ZipArchive archive = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                foreach (FileInfo file in files)
                {
                    archive.CreateEntryFromFile(file.FullName, file.Directory.Name + "/" + file.Name);
                }
            }
        }

        /// <summary>Adds the bytes of every file in the folder and its subfolders to size.</summary>
        public static void GetDirSizeByPath(string path, ref long size)
        {
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                size += new FileInfo(file).Length;
            }
        }
    }
}
