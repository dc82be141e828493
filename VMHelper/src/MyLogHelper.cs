/*
 * Provides one shared logger whose Info writes each message to the console as one line, prefixed
 * with the local time and "INFO".
 */
using System;

namespace VMHelper
{
    /// <summary>
    /// 日志
    /// </summary>
    public static class MyLogHelper
    {
        /// <summary>
        /// Created once with the class, so every caller writes through this same Logger.
        /// </summary>
        public static readonly Logger log = new Logger();

        public class Logger
        {
            /// <summary>
            /// 写一行信息日志到控制台
            /// </summary>
            public void Info(string message) => Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} INFO {message}");
        }
    }
}
