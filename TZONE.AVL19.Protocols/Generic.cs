using System;

namespace TZONE.AVL19.Protocols
{
    public class Generic
    {
        /// <summary>
        /// 解析 TZ 数据包 (多字节字段为大端), 不是一个完整的包时返回 null:
        /// "TZ"(2) 包长(2) "$$"(2) 硬件类型(2) 固件版本(4) IMEI(8, BCD) RTC(6),
        /// GPS、LBS、状态、TAG06 四块 (各为 长度(2) + 内容), 包序号(2) CRC(2) 0D0A
        /// </summary>
        public GX19 Analysis(byte[] data)
        {
            // 包长 = 从 "$$" 到 CRC 结束的字节数
            if (data[0] != 'T' || data[1] != 'Z' || ReadUInt16(data, 2) + 6 != data.Length) return null;

            var gx19 = new GX19();
            gx19.IMEI = BitConverter.ToString(data, 12, 8).Replace("-", "").Substring(1);

            // 跳过 GPS、LBS、状态 三块
            int index = 26;
            for (int i = 0; i < 3; i++) index += 2 + ReadUInt16(data, index);

            // TAG06: 类型(1) 标签数量(1) 记录长度(1) 记录...
            if (ReadUInt16(data, index) > 0)
            {
                int count = data[index + 3], length = data[index + 4];
                for (int i = 0; i < count; i++)
                {
                    var record = new byte[length];
                    Array.Copy(data, index + 5 + i * length, record, 0, length);
                    gx19.Tag06List.Add(record);
                }
            }
            return gx19;
        }

        private static int ReadUInt16(byte[] data, int index)
        {
            return data[index] << 8 | data[index + 1];
        }
    }
}
