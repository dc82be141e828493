using System.Collections.Generic;

namespace VMHelper
{
    /// <summary>
    /// Bundles the host credentials, the target machine and the snapshot and disk details that one
    /// helper operation reads from or fills in.
    /// </summary>
    public class OpContext
    {
        /// <summary>
        /// 宿主机IP
        /// </summary>
        public string HostIpAddress { get; set; }
        /// <summary>
        /// 连接宿主机用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 连接宿主机密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 虚拟机名称
        /// </summary>
        public string VmName { get; set; }
        /// <summary>
        /// 虚拟机Id
        /// </summary>
        public string VmId { get; set; }
        /// <summary>
        /// 快照名称
        /// </summary>
        public string SnapshotId { get; set; }
        /// <summary>
        /// 新建快照名称
        /// </summary>
        public string SnapshotName { get; set; }
        /// <summary>
        /// 新建快照描述
        /// </summary>
        public string SnapshotDesc { get; set; }
        /// <summary>
        /// 设备key值列表
        /// </summary>
        public List<string> DiskKeys { get; set; }
        /// <summary>
        /// 命令日志
        /// </summary>
        public List<string> Logs { get; set; }
        /// <summary>
        /// 虚拟机磁盘
        /// </summary>
        public List<SShDevice> Devices { get; set; }
        /// <summary>
        /// 虚拟机网络
        /// </summary>
        public List<string> Networks { get; set; }
        /// <summary>
        /// 虚拟机磁盘目录
        /// </summary>
        public string VmDir { get; set; }
        /// <summary>
        /// 获取url
        /// </summary>
        /// <returns></returns>
        public string GetUrl() => $"{this.HostIpAddress}|{this.UserName}|{this.Password}";
    }
}
