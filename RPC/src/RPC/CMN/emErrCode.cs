namespace RPC.CMN
{
  /// <summary>
  /// Return code of a request; 0 is success, any other value is an error number.
  /// </summary>
  public enum emErrCode
  {
    EXEC_OK = 0,
  }
}
