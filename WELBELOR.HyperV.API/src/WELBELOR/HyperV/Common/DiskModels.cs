using System;
using System.Collections.Generic;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// One file of a drive's disk chain: Sort 0 is the drive's own file, 1, 2, ... its parents;
    /// DiskIndex tells the drive.
    /// </summary>
    public class DiskChain
    {
        public string Path { get; set; }
        public string ParentPath { get; set; }
        public int Sort { get; set; }
        public int DiskIndex { get; set; }
        public string DiskIdentifier { get; set; }
        public long FileSize { get; set; }
        public long Size { get; set; }
    }

    /// <summary>
    /// A disk file in the tree of checkpoints: the checkpoint that made it, its parent and its
    /// children, and its length.
    /// </summary>
    public class DiskTree
    {
        public int Level { get; set; }
        public string SnapshotId { get; set; }
        public string SnapshotName { get; set; }
        public DateTime SnapshotTime { get; set; }
        public string ParentPath { get; set; }
        public string ParentDiskName { get; set; }
        public string Path { get; set; }
        public string DiskName { get; set; }
        public List<string> ChildDisks { get; set; }
        public List<string> ChildPaths { get; set; }
        public long Length { get; set; }
    }

    /// <summary>
    /// A drive of the VM as the backup reports it: its disk, controller slot, allocated size and
    /// the size of its whole chain.
    /// </summary>
    public class VmVHDisk
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string ControllerType { get; set; }
        public int ControllerNumber { get; set; }
        public int ControllerLocation { get; set; }
        public long allocSize { get; set; }
        public long RealSize { get; set; }
    }

    /// <summary>
    /// A host folder reached from here: the host path, the share it is reached through and the
    /// disk files taken from it.
    /// </summary>
    public class PathMapping
    {
        public string Path { get; set; }
        public string ShareName { get; set; }
        public string SharePath { get; set; }
        public List<string> Disks { get; set; } = new List<string>();
    }

    /// <summary>
    /// The VM's settings and disks as a backup records them in cfg.txt.
    /// </summary>
    public class BackupVmConfig
    {
        public Guid VMId { get; set; }
        public string ConfigurationLocation { get; set; }
        public string SnapshotFileLocation { get; set; }
        public int Generation { get; set; }
        public long MemoryAssigned { get; set; }
        public long MemoryMaximum { get; set; }
        public long MemoryStartup { get; set; }
        public int ProcessorCount { get; set; }
        public string SwitchName { get; set; }
        public List<VmVHDisk> DiskInfos { get; set; }
        public List<DiskTree> DiskTrees { get; set; }
        public List<DiskChain> DiskChains { get; set; }
    }

    /// <summary>
    /// State of a run of copies: the bytes to copy and the share of the VM's percent they make,
    /// the task (for cancel), and the outcome of the last copy.
    /// </summary>
    public class CopyContext
    {
        public long TotalSize { get; set; }
        public long CopiedSize { get; set; }
        public int CopyPercent { get; set; }
        public TaskBase CurrentTask { get; set; }
        public bool SupportLongPath { get; set; }
        public bool Success { get; set; }
        public bool Cancel { get; set; }
        public string ErrorMessage { get; set; }
        public List<string> Logs { get; set; } = new List<string>();
    }
}
