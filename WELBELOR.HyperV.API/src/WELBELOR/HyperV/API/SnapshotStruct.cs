/*
 * Holds lists of hard disk drive and snapshot records, one snapshot held apart as LastSnapshot,
 * and a success flag with an error code and message.
 */
using WELBELOR.HyperV.Common;
using System.Collections.Generic;

namespace WELBELOR.HyperV.API
{
    public class SnapshotStruct
    {
        public List<PSHardDiskDrive> DiskInfos { get; set; }
        public List<SnapshotInfo> Snapshots { get; set; }
        public SnapshotInfo LastSnapshot { get; set; }
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
