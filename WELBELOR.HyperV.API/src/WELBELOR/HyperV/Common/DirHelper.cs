using System;
using System.Collections.Generic;
using System.IO;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// Folders of the backup storage.
    /// </summary>
    public static class DirHelper
    {
        /// <summary>
        /// Creates the folder with its missing parents. Returns (0 or -1, error, the path to use
        /// for the folder, the drive letters mapped to reach it, comma-separated). This file
        /// system takes long paths as they are, so no drive is mapped and the path is the one given;
        /// the name length, account and flags are what a mapping would need.
        /// </summary>
        public static Tuple<int, string, string, string> CreateDirectory(string path, List<string> logs, int maxNameLength = 0,
            string userName = null, string password = null, bool supportLongPath = false, bool isStore = false)
        {
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return new Tuple<int, string, string, string>(0, "", path, "");
            }
            catch (Exception e)
            {
                logs?.Add("create directory " + path + " failed:" + e.Message);
                return new Tuple<int, string, string, string>(-1, e.Message, path, "");
            }
        }

        /// <summary>
        /// The 8.3 short form of a path; this file system has none, so the path itself.
        /// </summary>
        public static string GetShortPath(string path, List<string> logs)
        {
            return path;
        }
    }
}
