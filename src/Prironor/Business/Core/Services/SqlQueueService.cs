/*
 * Reads the monitor readings of one fund account from a SQLite file, opening a fresh connection
 * for each call. The table is created if it is missing, so a new or empty file simply yields no
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Data.Sqlite;
using Prironor.DataModel.Common;

namespace Prironor.Business.Core.Services
{
    /// <summary>Runs the program's queries on its SQLite file, Monitor.db under the working directory.</summary>
    public class SqlQueueService
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly object locker = new object();
        private static SqlQueueService instance;

        public static SqlQueueService GetInstance()
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new SqlQueueService();
                }
            }
            return instance;
        }

        /// <summary>
        /// MonitorSelect: the monitor readings of the operator, oldest first, as a
        /// List&lt;MonitorInfo&gt;.
        /// </summary>
        public object Select(string operatorNo, int entry, object param)
        {
            var readings = new List<MonitorInfo>();
            // Any other entry returns an empty list without touching the file.
            if (entry != (int)CoreTaskEntry.MonitorSelect)
            {
                return readings;
            }
            // Microsoft.Data.Sqlite creates the file when it does not exist.
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(Environment.CurrentDirectory, "Monitor.db")))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                // Sorting UpdateTime as text matches time order because TimeFormat is fixed-width
                // with the largest unit first.
                command.CommandText = "CREATE TABLE IF NOT EXISTS MonitorInfo (FundAccount TEXT, Type INTEGER, Value TEXT, UpdateTime TEXT, Exch TEXT);" +
                    "SELECT FundAccount, Type, Value, UpdateTime, Exch FROM MonitorInfo WHERE FundAccount = $operatorNo ORDER BY UpdateTime";
                // A null operator number is sent as an empty string, so the parameter always has a
                // value.
                command.Parameters.AddWithValue("$operatorNo", operatorNo ?? "");
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // ParseExact throws FormatException when a stored time does not follow
                        // TimeFormat exactly. Only Exch may be NULL; a NULL in the other columns
                        // makes GetString throw.
                        readings.Add(new MonitorInfo
                        {
                            FundAccount = reader.GetString(0),
                            type = (MonitorType)reader.GetInt32(1),
                            Values = reader.GetString(2),
                            UpdateTime = DateTime.ParseExact(reader.GetString(3), TimeFormat, CultureInfo.InvariantCulture),
                            Exch = reader.IsDBNull(4) ? null : reader.GetString(4)
                        });
                    }
                }
            }
            return readings;
        }
    }
}
