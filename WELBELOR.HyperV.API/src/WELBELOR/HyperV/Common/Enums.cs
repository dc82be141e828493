namespace WELBELOR.HyperV.Common
{
    /// <summary>Where a backup is stored. Local and NET_PATH are other names of the same kinds.</summary>
    public enum StoreType
    {
        LocalStorage = 0,
        NetworkPath = 1,
        RemoteStorage = 2,
        Cloud = 3,
        Local = LocalStorage,
        NET_PATH = NetworkPath
    }

    /// <summary>Where the backup that a restore reads lies.</summary>
    public enum BackupLocationType
    {
        Local = 0,
        Network = 1,
        RemoteSite = 2,
        Cloud = 3
    }

    /// <summary>The backup mode the console is told a VM's backup really ran in.</summary>
    public enum BackupMode
    {
        FULL = 1
    }

    /// <summary>
    /// Error codes of the engine. Each equals the number the engine returns for it (through
    /// WelbelorEnum.GetErrorCode) and the console shows.
    /// </summary>
    public enum ErrCodes
    {
        EC_CAN_NOT_FIND_VM_FAILED = 4005,
        NoSuitedVmMachineFound = 4006,
        OpObjectNotExisted = 4007,
        EC_BACKUP_READ_VM_DATA_FAILED = 4017,
        EC_BACKUP_NOT_ENOUGH_SPACE = 4024,
        EC_BACKUP_USER_CANCEL_FAILED = 4025,
        CheckPointCanNotStopped = 4030,
        RestoreVmFailed = 4054,
        NetworkNotReachable = 4076
    }

    /// <summary>
    /// Results the client side reports; USER_CANCEL_TASK is what a cancelled backup or restore
    /// returns, and HVHOST_LOGIN_FAIL what a host that refuses the login gives.
    /// </summary>
    public enum CommonReturnCode
    {
        BACKUP_FAIL = 4019,
        USER_CANCEL_TASK = ErrCodes.EC_BACKUP_USER_CANCEL_FAILED,
        INVOKE_CALLBACK_SERVER_FAILED = 4026,
        NOT_FIND_TASK = 4028,
        RESTORE_FAIL = ErrCodes.RestoreVmFailed,
        HVHOST_LOGIN_FAIL = 4071
    }
}
