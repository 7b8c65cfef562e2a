/*
 * Parses one config entry (type, address, byte count, data) from text into integers, keeping each
 * trimmed field next to its parsed value. A field that fails to parse, or a decimal address or
 * count out of range, leaves intAddress or intNumberOfBytes at -1. A data error sets both to -1.
 * ConfigFileHandler's verification rejects the whole file as soon as it meets an entry holding -1.
 */
using System;

namespace ObleNia
{
    public class ConfigDataFormat
    {
        public String DataType;

        public String Address;
        public int intAddress;

        public String NumberOfBytes;
        public int intNumberOfBytes;

        public String Data;
        public int intData;

        /// <summary>
        /// maxAddress limits decimal addresses to 0..maxAddress-1 and decimal byte counts to
        /// 1..maxAddress. Values with the 0x prefix are converted without this range test, but the
        /// handler still rejects any entry whose address plus count exceeds maxAddress.
        /// </summary>
        public ConfigDataFormat(String DataType, String Address, String NumberOfBytes, String Data, int maxAddress)
        {
            // Trimming first lets StartsWith("0x") and the type switch match even when spaces
            // surround the separators.
            this.DataType = DataType.Trim();
            this.Address = Address.Trim();
            this.NumberOfBytes = NumberOfBytes.Trim();
            this.Data = Data.Trim();

            if (this.Address.StartsWith("0x"))
            {
                if (Converter.Hex_0xYY_ToInt(this.Address, out intAddress) == false)
                    intAddress = -1;
            }
            else
            {
                try
                {
                    intAddress = Convert.ToInt32(this.Address);

                    // Example with maxAddress 32768: "32767" is kept, while "32768" or "-1"
                    // becomes -1. Non-numeric text throws and is caught below.
                    if (intAddress < 0 | intAddress >= maxAddress)
                        intAddress = -1;
                }
                catch
                {
                    intAddress = -1;
                }
            }

            if (this.NumberOfBytes.StartsWith("0x"))
            {
                if (Converter.Hex_0xYY_ToInt(this.NumberOfBytes, out intNumberOfBytes) == false)
                    intNumberOfBytes = -1;
            }
            else
            {
                try
                {
                    intNumberOfBytes = Convert.ToInt32(this.NumberOfBytes);

                    if (intNumberOfBytes <= 0 | intNumberOfBytes > (maxAddress))
                        intNumberOfBytes = -1;
                }
                catch
                {
                    intNumberOfBytes = -1;
                }
            }


            // Only the data is checked per type, and a failure marks the whole entry invalid
            // through intAddress and intNumberOfBytes. NO_WRITE and any other type fall to
            // default, leaving intData at 0.
            switch (this.DataType)
            {
                default:
                    break;

                case "HEX":
                    if (Converter.Hex_0xYY_ToInt(this.Data, out intData) == false)
                    {
                        intAddress = -1;
                        intNumberOfBytes = -1;
                    }
                    break;

                case "INT":
                    try
                    {
                        this.intData = Convert.ToInt32(this.Data);
                    }
                    catch
                    {
                        intAddress = -1;
                        intNumberOfBytes = -1;
                    }
                    break;

                // Version text must be exactly major.minor in decimal, with major in the upper 16
                // bits. Example: "2.5" gives (2 << 16) | 5 = 0x20005, while "2" or "2.5.1" is
                // invalid.
                case "SW_VERSION":
                    bool valid = true;

                    String[] data = this.Data.Split('.');

                    if (data.Length == 2)
                    {
                        try
                        {
                            int h = Convert.ToInt32(data[0]);
                            int l = Convert.ToInt32(data[1]);

                            intData = (h << 16) | l;
                        }
                        catch
                        {
                            valid = false;
                        }
                    }
                    else
                    {
                        valid = false;
                    }

                    if (valid == false)
                    {
                        intAddress = -1;
                        intNumberOfBytes = -1;
                    }
                    break;

                // Device id accepts either 0x-prefixed hex or decimal text, and the try also
                // covers a throwing conversion.
                case "DEVICE_ID":
                    try
                    {
                        if (this.Data.StartsWith("0x"))
                        {
                            if (Converter.Hex_0xYY_ToInt(this.Data, out intData) == false)
                            {
                                intAddress = -1;
                                intNumberOfBytes = -1;
                            }
                        }
                        else
                        {
                            this.intData = Convert.ToInt32(this.Data);
                        }
                    }
                    catch
                    {
                        intAddress = -1;
                        intNumberOfBytes = -1;
                    }
                    break;
            }
        }
    }
}
