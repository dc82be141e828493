namespace VMHelper
{
    /// <summary>
    /// 虚拟机实体
    /// </summary>
    public class VmEntity
    {
        /// <summary>
        /// 虚拟机Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 虚拟机名称,非空
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 磁盘信息之一(全路径目录datastore1)
        /// </summary>
        public string DataStore { get; set; }
        /// <summary>
        /// 虚拟机配置文件(配置文件全路径)
        /// </summary>
        public string ConfigPath { get; set; }
        /// <summary>
        /// 虚拟机OS
        /// </summary>
        public string OSName { get; set; }
    }
}
