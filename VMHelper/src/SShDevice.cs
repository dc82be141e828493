namespace VMHelper
{
    /// <summary>
    /// Describes one virtual disk or device slot of a machine. The derived prefixes below depend on
    /// fixed string lengths.
    /// </summary>
    public class SShDevice
    {
        /// <summary>
        /// 设备控制器类型
        /// </summary>
        public string ControllerType { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string DeviceType { get; set; }
        /// <summary>
        /// 总线编号
        /// </summary>
        public int BusNumber { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public int UnitNumber { get; set; }
        /// <summary>
        /// 设备文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 设备key值
        /// </summary>
        public int Key { get; set; }
        public string virtualDev { get; set; }
        /// <summary>
        /// 是否添加时新建
        /// </summary>
        public bool IsNew { get; set; } = true;
        /// <summary>
        /// 新建的文件名
        /// </summary>
        public string FileNameNew { get; set; }
        /// <summary>
        /// 控制器名称
        /// </summary>
        public string CtrlPrefix => ControllerType.Substring(0, ControllerType.Length - 10);
        /// <summary>
        /// 磁盘类型
        /// </summary>
        public string DiskPrefix => DeviceType.Substring(29, 3);
        /// <summary>
        /// 磁盘所属的数据存储
        /// </summary>
        public string DataStore { get; set; }
        /// <summary>
        /// 磁盘大小(kb)
        /// </summary>
        public long DiskSize { get; set; }
        /// <summary>
        /// 磁盘名称
        /// </summary>
        public string DiskName { get; set; }
        /// <summary>
        /// 磁盘格式-厚置备 or 精简磁盘
        /// </summary>
        public string DiskFormat { get; set; }
        /// <summary>
        /// 磁盘IDE/SCSI/SATA/NVME
        /// </summary>
        public string DiskType { get; set; }
    }
}
