using System;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// A file or folder as a directory listing gives it (Mode, Name, LastWriteTime, Length), with
    /// the storage it was listed on.
    /// </summary>
    public class RestoreFileInfo
    {
        public string Mode { get; set; }
        public string Name { get; set; }
        public DateTime LastWriteTime { get; set; }
        public long Length { get; set; }
        public BackupLocationType LocationType { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string StartPath { get; set; }
    }
}
