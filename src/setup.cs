/*
 * DataByte pairs one placed byte with its writable flag. ConfigData keeps write blocks in two
 * parallel lists, where index i links a block to its start address.
 */
using System.Collections.Generic;

namespace ObleNia
{
    public class DataByte
    {
        public byte Data;
        public bool WriteEnable;

        public DataByte(byte Data, bool WriteEnable)
        {
            this.Data = Data;
            this.WriteEnable = WriteEnable;
        }
    }

    public class ConfigData
    {
        public List<byte[]> EEPROM_Data;
        public List<int> StartAddress;

        public ConfigData()
        {
            EEPROM_Data = new List<byte[]>();
            StartAddress = new List<int>();
        }

        /// <summary>
        /// Appends to both lists together, keeping their indexes paired.
        /// </summary>
        public void Add(byte[] data, int startAddress)
        {
            EEPROM_Data.Add(data);
            StartAddress.Add(startAddress);
        }
    }
}
