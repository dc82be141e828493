using RPC.VM;

namespace WELBELOR.HyperVClient.V2
{
    /// <summary>
    /// The second forms of the backup and restore requests: they carry the same fields as the
    /// first forms and run through WELBELOR.HyperVClient.Proxy.
    /// </summary>
    public static class Proxy
    {
        public static int BackupExec(int iTaskID, VMBackupExecParamV2 execParam)
        {
            return HyperVClient.Proxy.BackupExec(iTaskID, execParam == null ? null : new VMBackupExecParam()
            {
                IBackuptime = execParam.IBackuptime,
                BackupVMs = execParam.BackupVMs,
                BackupStorage = execParam.BackupStorage,
                BackupOptions = execParam.BackupOptions,
                StrBackuptime = execParam.StrBackuptime,
                TaskVersion = execParam.TaskVersion
            });
        }

        public static int RecoveryExec(int iTaskID, VMRestoreExecParamV2 execParam)
        {
            return HyperVClient.Proxy.RecoveryExec(iTaskID, execParam == null ? null : new VMRestoreExecParam() { ListVMs = execParam.ListVMs });
        }
    }
}
