using System;
using System.Linq;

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

        /// <summary>
        /// 从接收缓冲区取出下一个数据包: TZ 包收齐包长所示的字节后取出, 未收齐时返回 null 并留在缓冲区;
        /// 其它数据整段取出; 缓冲区为空时返回 null
        /// </summary>
        public static byte[] TakePacket(ref byte[] buffer)
        {
            int length = buffer.Length;
            if (length > 1 && buffer[0] == 'T' && buffer[1] == 'Z')
            {
                if (length < 4) return null;
                length = ReadUInt16(buffer, 2) + 6;
                if (length > buffer.Length) return null;
            }
            if (length == 0) return null;

            var packet = buffer.Take(length).ToArray();
            buffer = buffer.Skip(length).ToArray();
            return packet;
        }

        private static int ReadUInt16(byte[] data, int index)
        {
            return data[index] << 8 | data[index + 1];
        }
    }
}
