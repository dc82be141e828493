namespace RPC.CMN
{
  /// <summary>
  /// Kind of backup storage a task names; any other value is a remote site.
  /// </summary>
  public enum emStorageType
  {
    emBACKUP_STORAGE_TYPE_LOCAL = 1,
    emBACKUP_STORAGE_TYPE_CIFS = 2,
    emBACKUP_STORAGE_TYPE_NFS = 3,
    emBACKUP_STORAGE_TYPE_CLOUD = 4,
    emBACKUP_STORAGE_TYPE_ATTACH = 5,
    emBACKUP_STORAGE_ATTACH = 6,
  }
}
