using System;
using System.Collections.Generic;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// One VM's backup: where it goes, full or incremental, its date (which names the folder) and
    /// the disks the backup found.
    /// </summary>
    public class BackupContext : ContextBase
    {
        public string BackupPath { get; set; }
        public string TempPath { get; set; }
        public StoreType StoreType { get; set; }
        public bool IsFullbackup { get; set; }
        public decimal VmPercent { get; set; }
        public DateTime BackupDate { get; set; }
        public List<VmVHDisk> DiskInfos { get; set; } = new List<VmVHDisk>();
    }
}
