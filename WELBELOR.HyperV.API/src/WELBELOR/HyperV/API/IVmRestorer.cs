using WELBELOR.HyperV.Common;
using System;

namespace WELBELOR.HyperV.API
{
    /// <summary>
    /// VM导入
    /// </summary>
    public interface IVmRestorer
    {
        /// <summary>
        /// 虚拟机导入
        /// </summary>
        /// <param name="vm">要导入的虚拟机实体</param>
        /// <returns>成功 0</returns>
        Tuple<int, string> ImportVM(VmMachineInfo vm);
    }
}
