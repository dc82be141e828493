using System;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// The engine's result codes and the task status that cancels a task.
    /// </summary>
    public static class WelbelorEnum
    {
        /// <summary>The status the console sets to stop a task (its abort status).</summary>
        public const int TASK_STATUS_CANCEL = 3;

        public const int EC_BACKUP_MAKE_DIRECTORY_FAILED = 4010;
        public const int EC_BACKUP_LIST_VM_HARD_DISK_FAILED = 4011;
        public const int EC_BACKUP_GET_VM_HARD_DISK_FAILED = 4012;
        public const int EC_BACKUP_MAKE_SNAPSHOT_FAILED = 4013;
        public const int EC_BACKUP_RECORD_VM_DATA_FAILED = 4014;
        public const int EC_BACKUP_RENAME_SNAPSHOT_FAILED = 4015;
        public const int EC_BACKUP_GET_VM_SNAPSHOT_FAILED = 4016;
        public const int EC_BACKUP_READ_VM_DATA_FAILED = (int)ErrCodes.EC_BACKUP_READ_VM_DATA_FAILED;
        public const int EC_BACKUP_MAKE_CFG_FAILED = 4018;
        public const int EC_BACKUP_EXPORT_VM_FAILED = 4019;
        public const int EC_BACKUP_INCREMENT_BACKUP_FAILED = 4020;
        public const int EC_BACKUP_READ_PRE_DISK_FAILED = 4021;
        public const int EC_MAKE_STORE_NET_MAPPING_FAILED = 4023;

        public static Tuple<int, string> GetErrorCode(ErrCodes code)
        {
            return GetErrorCode(code, null);
        }

        /// <summary>The code's number with the message given, or the code's name when none is.</summary>
        public static Tuple<int, string> GetErrorCode(ErrCodes code, string message)
        {
            return new Tuple<int, string>((int)code, string.IsNullOrEmpty(message) ? code.ToString() : message);
        }
    }
}
