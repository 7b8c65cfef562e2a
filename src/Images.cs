/*
 * Reads a whole binary file into Data, sizing the array up to the next multiple of
 * EXT_FLASH_DATA_SIZE bytes. On any exception it shows the message, clears SourcePath and returns
 * false.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ObleNia
{
    public class Images
    {
        public static int EXT_FLASH_DATA_SIZE = 4096;

        public const int HT_VALUE_IMAGES = 0;
        public const int HT_PRECISION_IMAGES = 1;
        public const int HT_40_IMAGES = 2;

        public byte[] Data = null;
        private BinaryReader bR;

        public String SourcePath = "";

        public Images()
        {
            Data = null;
        }

        public bool Load(String source)
        {
            bool ret = true;

            try
            {
                bR = new BinaryReader(File.OpenRead(source));
                long length = bR.BaseStream.Length;

                // E.g. a 5000-byte file gets an 8192-byte array, while a 4096-byte file keeps its
                // size. The padding bytes stay 0, the default of a new byte array.
                if ((length % EXT_FLASH_DATA_SIZE) != 0)
                {
                    length = ((length / EXT_FLASH_DATA_SIZE) + 1) * EXT_FLASH_DATA_SIZE;
                }

                long index = 0;
                Data = new byte[length];
                // Reads only up to the file length, so the padding never comes from the file.
                while (index < bR.BaseStream.Length)
                {
                    Data[index++] = bR.ReadByte();
                }
                bR.Close();

                SourcePath = source;
            }
            catch (Exception ex)
            {
                // On failure, Data may already hold a new, partly filled array.
                if (bR != null) bR.Close();
                MessageBox.Show("Error beim Dateiladen:" + Environment.NewLine + ex.Message);
                SourcePath = "";
                ret = false;
            }
            return ret;
        }
    }
}
