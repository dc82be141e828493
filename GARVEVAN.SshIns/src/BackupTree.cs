/*
 * Keeps a history of backups in a JSON file. Each BackupTree entry holds an index, the snapshot's
 * name, time and disks, the snapshot and disks to restore, and a type. GetBackupHistory reads the
 * file as UTF-16 text and returns the entries highest Index first. SaveBackupHistory writes the
 * given list, optionally after the entries already stored. Both methods take the file path from
 * the caller; SaveDirectory starts as the folder that holds the running assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Newtonsoft.Json;

namespace GARVEVAN.SshIns
{
    public class BackupTree
    {
        /// <summary>
        /// GetBackupHistory sorts the entries by this value, highest first.
        /// </summary>
        private int _index = 0;
        private string _snapshotName;
        private long _snapshotTime;
        private List<string> _diskNames;
        private string _restoreSnapshotName;
        private List<string> _restoreDiskNames;
        private string _backupType;
        private string saveDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

        public BackupTree() { }

        public int Index { get { return _index; } set { _index = value; } }

        public string SnapshotName { get { return _snapshotName; } set { _snapshotName = value; } }

        public long SnapshotTime { get { return _snapshotTime; } set { _snapshotTime = value; } }

        public List<string> DiskNames { get { return _diskNames; } set { _diskNames = value; } }

        public string RestoreSnapshotName { get { return _restoreSnapshotName; } set { _restoreSnapshotName = value; } }

        public List<string> RestoreDiskNames { get { return _restoreDiskNames; } set { _restoreDiskNames = value; } }

        public string BackupType { get { return _backupType; } set { _backupType = value; } }

        public string SaveDirectory { get { return saveDirectory; } set { saveDirectory = value; } }

        public static List<BackupTree> GetBackupHistory(string fullPath)
        {
            // A missing file counts as empty history rather than an error.
            if (!File.Exists(fullPath))
                return new List<BackupTree>();

            try
            {
                // The file is read as UTF-16 little-endian, the same encoding SaveBackupHistory
                // writes with.
                var content = File.ReadAllText(fullPath, System.Text.Encoding.Unicode);
                var bakHistory = JsonConvert.DeserializeObject<List<BackupTree>>(content);
                // A file holding the JSON literal null deserializes to null, which is also turned
                // into an empty list.
                if (bakHistory == null)
                    return new List<BackupTree>();

                // For example, stored indexes 1, 3, 2 come back as 3, 2, 1.
                return bakHistory.OrderByDescending(t => t.Index).ToList();
            }
            catch
            {
                // Any read or parse failure is swallowed, so the caller can't tell a broken file
                // from an empty one.
                return new List<BackupTree>();
            }
        }

        /// <summary>
        /// With append true, the list is added to the entries the file already holds; with false,
        /// it replaces them. The file always holds one JSON list.
        /// </summary>
        public static void SaveBackupHistory(string fullPath, List<BackupTree> bakHistory, bool append = true)
        {
            // With append, the stored entries come first, already sorted by Index descending, and
            // the new ones follow in their given order. If the existing file can't be parsed, the
            // read yields nothing, so only the new list is written.
            var json = JsonConvert.SerializeObject(append ? GetBackupHistory(fullPath).Concat(bakHistory) : bakHistory);
            var bytes = System.Text.Encoding.Unicode.GetBytes(json);
            FileStream fs = null;
            try
            {
                // FileMode.Create truncates an existing file, so the whole list is rewritten on
                // every save.
                fs = new FileStream(fullPath, FileMode.Create);
                fs.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                if (fs != null)
                    fs.Dispose();
            }
        }
    }
}
