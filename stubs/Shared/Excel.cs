// Stand-in for the HSUCF file library (HSUCF.Comm.Excel): reads a comma-separated file.
using System.Data;
using System.IO;
using System.Text;

namespace HSUCF.Comm.Excel
{
    public static class CSVFileHelper
    {
        /// <summary>The first line names the columns; each later line is one row.</summary>
        public static DataTable OpenCSV(string filePath)
        {
            var table = new DataTable();
            string[] lines = File.ReadAllLines(filePath, Encoding.Default);
            if (lines.Length == 0)
            {
                return table;
            }
            foreach (string column in lines[0].Split(','))
            {
                table.Columns.Add(column);
            }
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length > 0)
                {
                    table.Rows.Add(lines[i].Split(','));
                }
            }
            return table;
        }
    }
}
