namespace VMHelper
{
    /// <summary>
    /// 虚拟机快照
    /// </summary>
    public class EsxiSnapshot
    {
        /// <summary>
        /// 快照Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 快照名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
    }
}
