using System.Threading;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// A running task: its id, the status the console set (WelbelorEnum.TASK_STATUS_CANCEL stops
    /// the work), its progress and its counts.
    /// </summary>
    public class TaskBase
    {
        private long totalSize;

        public int TaskID { get; set; }
        public int TaskStatus { get; set; }
        public decimal VMPercent { get; set; }
        public int TotalPercent { get; set; }
        public int SuccessCount { get; set; }
        public int FailedCount { get; set; }
        public long TotalSize { get { return Interlocked.Read(ref totalSize); } }

        public void AddTotalSize(long size)
        {
            Interlocked.Add(ref totalSize, size);
        }
    }
}
