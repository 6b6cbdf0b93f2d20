using System.Collections.Generic;

namespace TZONE.AVL19.Protocols
{
    /// <summary>
    /// 解析后的 TZ 数据包
    /// </summary>
    public class GX19
    {
        public string IMEI { get; set; }

        /// <summary>
        /// TAG06 记录, 每个标签一条原始记录
        /// </summary>
        public List<byte[]> Tag06List { get; } = new List<byte[]>();
    }
}
