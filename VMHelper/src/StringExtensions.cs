namespace VMHelper
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 是否为null或空串
        /// </summary>
        public static bool IsNoE(this string value) => string.IsNullOrEmpty(value);
        /// <summary>
        /// 转为整数,无法转换时为0
        /// </summary>
        public static int ToInt(this string value) => int.TryParse(value, out var i) ? i : 0;
    }
}
