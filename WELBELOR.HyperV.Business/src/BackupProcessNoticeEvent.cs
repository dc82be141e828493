using System;

namespace WELBELOR.HyperV.Business
{
    /// <summary>
    /// Progress notice that HostManager passes to TaskProcessNotice subscribers for backup and
    /// restore.
    /// </summary>
    public class BackupProcessNoticeEvent:EventArgs
    {
        /// <summary>
        /// 主机IP
        /// </summary>
        public string HostIP { get; set; }


        /// <summary>
        /// 虚拟机名称
        /// </summary>
        public string VMName { get; set; }

        /// <summary>
        /// 虚拟机ID
        /// </summary>
        public string VMID { get; set; }

        /// <summary>
        /// 备份或恢复
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// 消息说明
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 完成百分比
        /// </summary>
        public int CompletePercent { get; set; }

        /// <summary>
        /// Id of the backup or restore task that raised the notice; CompletePercent may be negative
        /// for messages that carry no progress.
        /// </summary>
        public int TaskID { get; set; }

        public BackupProcessNoticeEvent()
        {
        }
    }
}
