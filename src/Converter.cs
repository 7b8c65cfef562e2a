/*
 * Converts between text and bytes or numbers: a colon-prefixed hex string into a byte array, a
 * ushort into four uppercase hex digits, a string into ASCII bytes, and a "0x"-prefixed hex string
 * into an int. Every method is static and keeps no state, so they can be called in any order. Bad
 * input is reported as a null array or a false return.
 */
using System;
using System.Text;

namespace ObleNia
{
    public static class Converter
    {
        /// <summary>
        /// Expects a leading colon, then pairs of hex digits in either case. For example, ":0A1B"
        /// gives {0x0A, 0x1B}. Returns null when the colon is missing, when the number of digits
        /// after it is odd, or when any character is not a hex digit.
        /// </summary>
        public static byte[] HexStringToByteArray(string str)
        {
            string hexNumberString = str;
            bool bError = false;
            // Sized from the untrimmed input. With one leading colon, a length of 2n+1 gives n
            // bytes, which is exactly the number of digit pairs left after trimming.
            byte[] bytes = new byte[hexNumberString.Length / 2];
            ASCIIEncoding encoding = new ASCIIEncoding();

            if (hexNumberString.StartsWith(":"))
            {
                // TrimStart removes every leading colon, not just the first one.
                hexNumberString = hexNumberString.TrimStart(':');
            }
            else
            {
                return null;
            }
            
            // Checked after trimming, so ":ABC" fails here because three digits cannot form whole
            // bytes.
            if (hexNumberString.Length % 2 != 0)
            {
                return null;
            }

            for (int i = 0; i < bytes.Length; i++) 
            {
                if (i * 2 < hexNumberString.Length - 1)
                {
                    string RawTempNumStr = hexNumberString.Substring(i * 2, 2);
                    // A character outside ASCII becomes '?' here, which then falls to the default
                    // case below and marks an error.
                    byte[] rawTempNum = encoding.GetBytes(RawTempNumStr);

                    for (int j = 0; j < 2; j++)
                    {
                        if (rawTempNum[j] >= '0' && rawTempNum[j] <= '9')
                        {
                            // Subtracting 48, the code of '0', turns a digit character into its
                            // value from 0 to 9.
                            rawTempNum[j] -= 48;
                        }
                        else
                        {
                            switch (rawTempNum[j])
                            {
                                case (byte)'A':
                                case (byte)'a':
                                    rawTempNum[j] = 10;
                                    break;

                                case (byte)'B':
                                case (byte)'b':
                                    rawTempNum[j] = 11;
                                    break;

                                case (byte)'C':
                                case (byte)'c':
                                    rawTempNum[j] = 12;
                                    break;

                                case (byte)'D':
                                case (byte)'d':
                                    rawTempNum[j] = 13;
                                    break;

                                case (byte)'E':
                                case (byte)'e':
                                    rawTempNum[j] = 14;
                                    break;

                                case (byte)'F':
                                case (byte)'f':
                                    rawTempNum[j] = 15;
                                    break;

                                default:
                                    // The loop keeps going after a bad character. The error only
                                    // takes effect once all pairs are read, and the partly filled
                                    // array is then thrown away.
                                    bError = true;
                                    break;
                            }
                        }
                    }

                    // The first digit is shifted into the upper nibble. For example, "7F" gives (7
                    // << 4) | 15 = 0x7F = 127.
                    bytes[i] = (byte)((rawTempNum[0] << 4) | rawTempNum[1]);
                }
            }
            if (bError == true)
            {
                return null;
            }

            return bytes;
        }

        /// <summary>
        /// Always yields four uppercase digits, most significant first and zero-padded, so 0x1A2
        /// becomes "01A2".
        /// </summary>
        public static string numberToHexString(ushort n)
        {
            string output = "";

            for (int i = 3; i >= 0; i--)
            {
                // Shifts by 12, 8, 4 and then 0 bits and masks to one nibble. The nibble is always
                // 0 to 15, so the switch below covers every value above 9.
                ushort nibble = (ushort)((n >> (4 * i)) & 0xF);

                if (nibble < 10)
                {
                    output += nibble.ToString();
                }
                else
                {
                    switch (nibble)
                    {
                        case 10:
                            output += "A";
                            break;
                        case 11:
                            output += "B";
                            break;
                        case 12:
                            output += "C";
                            break;
                        case 13:
                            output += "D";
                            break;
                        case 14:
                            output += "E";
                            break;
                        case 15:
                            output += "F";
                            break;
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Characters outside ASCII are encoded as '?'.
        /// </summary>
        public static byte[] StringToByteArray(string str)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();

            return encoding.GetBytes(str);
        }

        /// <summary>
        /// After trimming surrounding whitespace, accepts only the lowercase prefix "0x", so "0X1F"
        /// or "1F" return false. On any failure, result stays 0.
        /// </summary>
        public static bool Hex_0xYY_ToInt(string hexNumber, out int result)
        {
            string hexNumberString = hexNumber.Trim();
            bool value = true;
            result = 0;

            try
            {
                if (hexNumberString.StartsWith("0x"))
                {
                    // "FFFFFFFF" parses as -1, while a value needing more than eight hex digits
                    // overflows. "0x" alone fails to parse. Both failures are caught below and
                    // return false.
                    result = int.Parse(
                                        hexNumberString.Substring(2),
                                        System.Globalization.NumberStyles.HexNumber
                                       );
                }
                else
                {
                    value = false;
                }
            }
            catch
            {
                value = false;
            }

            return value;
        }
    }
}
