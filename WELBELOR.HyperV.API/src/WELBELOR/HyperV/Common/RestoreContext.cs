using System.Collections.Generic;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// One VM's restore: the backup folder and the points to restore from, and how the VM comes
    /// back (new or over the existing one, its name, folder, cpu and memory).
    /// </summary>
    public class RestoreContext : ContextBase
    {
        public string BackupFileFullFolder { get; set; }
        public bool IsImport { get; set; }
        public bool GenerateNewId { get; set; }
        public List<RestoreFileInfo> BackupFileList { get; set; } = new List<RestoreFileInfo>();
        public BackupLocationType LocationType { get; set; }
        public string TargetFolderPath { get; set; }
        public string NewVMName { get; set; }
        public int CpuCores { get; set; }
        public int MemorySize { get; set; }
    }
}
