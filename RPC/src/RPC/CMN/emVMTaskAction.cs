namespace RPC.CMN
{
  /// <summary>
  /// Id of an action of a task; the values are the console's, and 0 is no action.
  /// </summary>
  public enum emVMTaskAction
  {
  }
}
