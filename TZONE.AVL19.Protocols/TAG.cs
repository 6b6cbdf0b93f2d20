using System;
using System.Collections.Generic;

namespace TZONE.AVL19.Protocols
{
    public class TAG
    {
        /// <summary>
        /// 转换 TAG06 记录: 标签ID(4) 状态(1) 电压mV(2) 温度(2) 湿度(1) RSSI(1); SN 为标签ID的8位十六进制
        /// </summary>
        public List<TAG19> ConvertTag06(List<byte[]> tag06List)
        {
            var tag19List = new List<TAG19>();
            foreach (var record in tag06List)
            {
                tag19List.Add(new TAG19 { SN = BitConverter.ToString(record, 0, 4).Replace("-", "") });
            }
            return tag19List;
        }
    }
}
