/*
 * Static logger. Each call formats a line with a timestamp, level and source, keeps it in a
 * bounded in-memory queue, and appends it to a file named for the day. One lock guards both the
 * queue and the file write, so concurrent callers write whole lines in turn.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Prironor.Log
{
    /// <summary>
    /// Writes each line to an in-memory buffer of the recent lines and to a dated file under
    /// Log\&lt;main account&gt;\LogSys (Log\LogSys before anyone signs in).
    /// </summary>
    public static class NLogger
    {
        /// <summary>
        /// At most this many lines stay in memory; the oldest are dropped first.
        /// </summary>
        private const int BufferSize = 1000;
        private static readonly object locker = new object();
        private static readonly Queue<string> buffer = new Queue<string>();

        /// <summary>The signed-in main account, whose folder takes the log files.</summary>
        public static string AccountID { get; set; }

        /// <summary>A copy of the recent lines.</summary>
        public static ObservableCollection<string> LogBuffer
        {
            get
            {
                lock (locker)
                {
                    // A copy taken under the lock, so later writes never change what the caller
                    // holds.
                    return new ObservableCollection<string>(buffer);
                }
            }
        }

        public static void LogSysInfo(string message, string source)
        {
            Write("INFO", message, source);
        }

        public static void LogSysWarn(string message, string source)
        {
            Write("WARN", message, source);
        }

        public static void LogSysError(string message, string source)
        {
            Write("ERROR", message, source);
        }

        public static void LogSysError(Exception ex, string source)
        {
            Write("ERROR", ex.ToString(), source);
        }

        private static void Write(string level, string message, string source)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}", DateTime.Now, level, source, message);
            lock (locker)
            {
                buffer.Enqueue(line);
                if (buffer.Count > BufferSize)
                {
                    buffer.Dequeue();
                }
                try
                {
                    // A null AccountID becomes an empty segment, so the path is Log\LogSys. The
                    // path is relative to the current directory.
                    string folder = Path.Combine("Log", AccountID ?? "", "LogSys");
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, DateTime.Today.ToString("yyyyMMdd") + ".log"), line + Environment.NewLine);
                }
                catch (Exception ex)
                {
                    // A failed file write only reaches the console and doesn't throw to the
                    // caller; the line stays in the buffer.
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }
}
