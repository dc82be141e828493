namespace RPC.CMN
{
  /// <summary>
  /// Outcome of a task or of one machine in it.
  /// </summary>
  public enum emTaskResult
  {
    emTASK_RESULT_SUCCESS = 0,
    emTASK_RESULT_FAIL = 1,
    emTASK_RESULT_PART_SUCCESS = 2,
    emTASK_RESULT_CANCEL = 3,
  }
}
