namespace RPC.VM
{
  public partial class VMDisk
  {
    // Set by the VMware side only; they are not sent.
    public long Size { get; set; }
    public string StorageType { get; set; }
    public string StoragePath { get; set; }
    public int StorageThinProvisioned { get; set; }
    public int StorageDiskMode { get; set; }
    public int StorageSharingMode { get; set; }
    public int StorageHardLineNo { get; set; }
  }
}
