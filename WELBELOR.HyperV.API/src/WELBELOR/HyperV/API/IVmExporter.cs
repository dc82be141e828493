using WELBELOR.HyperV.Common;
using System;

namespace WELBELOR.HyperV.API
{
    /// <summary>
    /// VM备份临时接口
    /// </summary>
    public interface IVmExporter
    {
        /// <summary>
        /// 虚拟机备份目录
        /// </summary>
        string BackupPath { get; set; }

        /// <summary>
        /// 虚拟机全量备份
        /// </summary>
        /// <param name="virtualMachine">虚拟机实体</param>
        /// <returns>备份成功 0</returns>
        Tuple<int, string> BackupFull(VmMachineInfo virtualMachine);

        /// <summary>
        /// 虚拟机增量备份
        /// </summary>
        /// <param name="virtualMachine">虚拟机实体</param>
        /// <returns>备份成功 0</returns>
        Tuple<int, string> BackupIncrement(VmMachineInfo virtualMachine);


        /// <summary>
        /// Carries ExportNoticeEvent progress notices for backups. Subscribe before calling
        /// BackupFull or BackupIncrement, since a C# event reaches only the handlers attached when
        /// it is raised.
        /// </summary>
        event EventHandler<ExportNoticeEvent> OperationNotice;
    }
}
