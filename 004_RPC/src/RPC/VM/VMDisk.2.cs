namespace RPC.VM
{
  /// <summary>
  /// The names the VMware side gives a disk's fields. They are kept here only: Read and Write
  /// carry the fields of VMDisk.cs.
  /// </summary>
  public partial class VMDisk
  {
    private long _size;
    private string _storageType;
    private string _storagePath;
    private int _storageThinProvisioned;
    private int _storageDiskMode;
    private int _storageSharingMode;
    private int _storageHardLineNo;
    public long Size { get { return _size; } set { this._size = value; } }
    public string StorageType { get { return _storageType; } set { this._storageType = value; } }
    public string StoragePath { get { return _storagePath; } set { this._storagePath = value; } }
    public int StorageThinProvisioned { get { return _storageThinProvisioned; } set { this._storageThinProvisioned = value; } }
    public int StorageDiskMode { get { return _storageDiskMode; } set { this._storageDiskMode = value; } }
    public int StorageSharingMode { get { return _storageSharingMode; } set { this._storageSharingMode = value; } }
    public int StorageHardLineNo { get { return _storageHardLineNo; } set { this._storageHardLineNo = value; } }
  }
}
