using System;
using System.Collections.Generic;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// A checkpoint of a VM, with the disk files the VM used when it was taken.
    /// </summary>
    public class SnapshotInfo
    {
        public string SnapshotID { get; set; }
        public string Name { get; set; }
        public DateTime CreationTime { get; set; }
        public string Path { get; set; }
        public List<string> VhdFiles { get; set; }
        public List<string> VhdFileNames { get; set; }
    }
}
