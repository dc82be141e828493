namespace RPC.CMN
{
  /// <summary>
  /// State of one action of a task. 0 is no state: an action that was never started.
  /// </summary>
  public enum emStatus
  {
    StatusRunning = 1,
    StatusFinnish = 2,
    StatusCancel = 3,
  }
}
