using System;
using System.Collections.Generic;

namespace ObleNia
{
    /// <summary>
    /// CRC-16 with polynomial 0x1021, initial value 0, no reflection and no final XOR. A body
    /// followed by its own CRC (high byte first) gives 0.
    /// </summary>
    public static class CrcHandler
    {
        public static ushort CalcCRC(byte[] data)
        {
            ushort crc = 0;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        /// <summary>
        /// One CRC for each Microcontroller.WRITE_FLASH_BLOCKSIZE block of the image, in order.
        /// </summary>
        public static List<UInt16> CalcListCRC(byte[] data)
        {
            List<UInt16> list = new List<UInt16>();
            for (int pos = 0; pos < data.Length; pos += Microcontroller.WRITE_FLASH_BLOCKSIZE)
            {
                byte[] block = new byte[Math.Min(Microcontroller.WRITE_FLASH_BLOCKSIZE, data.Length - pos)];
                Array.Copy(data, pos, block, 0, block.Length);
                list.Add(CalcCRC(block));
            }
            return list;
        }
    }
}
