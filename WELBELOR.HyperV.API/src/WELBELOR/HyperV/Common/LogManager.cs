/*
 * Appends log lines to a daily file through one shared instance. Each public method hands a level
 * and its messages to Write, which builds every line with the same timestamped header and appends
 * the batch under a lock. Any I/O failure is ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// Writes the program's log: one file a day in the Logs folder beside the program, each line
    /// "time level [category] message". A log that cannot be written is skipped.
    /// </summary>
    public sealed class LogManager
    {
        private static readonly LogManager instance = new LogManager();
        /// <summary>
        /// Serializes folder creation and appends, so the batches of concurrent calls are not
        /// mixed.
        /// </summary>
        private readonly object lockObj = new object();

        public static LogManager Instance
        {
            get { return instance; }
        }

        public void WriteInfo(string category, string message)
        {
            Write("INFO", category, new[] { message });
        }

        public void WriteError(string category, string message)
        {
            Write("ERROR", category, new[] { message });
        }

        public void WriteInfos(string category, List<string> messages)
        {
            // A null list writes nothing.
            if (messages != null) Write("INFO", category, messages.ToArray());
        }

        private void Write(string level, string category, IEnumerable<string> messages)
        {
            var sb = new StringBuilder();
            // Every message of one call shares this header and so the same time.
            string head = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " [" + category + "] ";
            foreach (var m in messages)
                sb.AppendLine(head + m);
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                lock (lockObj)
                {
                    Directory.CreateDirectory(dir);
                    // The file name uses the date at the moment of writing.
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), sb.ToString());
                }
            }
            catch
            {
            }
        }
    }
}
