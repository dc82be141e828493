using System;

namespace WELBELOR.HyperV.Common
{
    // Rows of the Hyper-V cmdlets' output; PSHelper fills each property from the output property
    // of the same name.

    /// <summary>A VM as Get-VM gives it.</summary>
    public class PSVmInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string State { get; set; }
        public string ConfigurationLocation { get; set; }
        public string SnapshotFileLocation { get; set; }
        public int Generation { get; set; }
        public long MemoryAssigned { get; set; }
        public long MemoryMaximum { get; set; }
        public long MemoryStartup { get; set; }
        public int ProcessorCount { get; set; }
        public string OSName { get; set; }
    }

    /// <summary>A disk drive of a VM or checkpoint (Get-VMHardDiskDrive).</summary>
    public class PSHardDiskDrive
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public string ControllerType { get; set; }
        public int ControllerNumber { get; set; }
        public int ControllerLocation { get; set; }
    }

    /// <summary>A disk drive of a checkpoint.</summary>
    public class PSnapshotDisk
    {
        public string Path { get; set; }
    }

    /// <summary>A virtual disk file (Get-VHD).</summary>
    public class PSVhdFile
    {
        public string Path { get; set; }
        public string ParentPath { get; set; }
        public string DiskIdentifier { get; set; }
        public long FileSize { get; set; }
        public long Size { get; set; }
    }

    /// <summary>A checkpoint (Get-VMSnapshot, Checkpoint-VM -Passthru).</summary>
    public class PSSnapShot
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public DateTime CreationTime { get; set; }
    }

    /// <summary>A network adapter of a VM (Get-VMNetworkAdapter).</summary>
    public class PSNetworkAdapter
    {
        public string SwitchName { get; set; }
    }
}
