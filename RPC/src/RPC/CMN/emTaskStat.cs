namespace RPC.CMN
{
  /// <summary>
  /// State of a task or of one machine in it; the console sends emTASK_STAT_ABORT to cancel a task.
  /// </summary>
  public enum emTaskStat
  {
    emTASK_STAT_RUN = 1,
    emTASK_STAT_EXIT = 2,
    emTASK_STAT_ABORT = 3,
    RESTORE_LOCK = 4,
  }
}
