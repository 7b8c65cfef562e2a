/*
 * Reads an Intel-HEX text file for the PIC18 and builds a flat flash image that ends just below
 * the bootloader start address. Load checks each ':' record's checksum and collects the records as
 * byte arrays in hexData. dataListToFlashMemory then writes the data records into a buffer of
 * Microcontroller.END_FLASH bytes filled with 0xFF, moves the first four bytes to just below the
 * bootloader, writes a jump at address 0, fills the optional grid and cuts the image. The static
 * hexCRC_Pic18 is replaced by every conversion, holding either the CRC list of the result or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace ObleNia
{
    /// <summary>
    /// Plain holder of a crc together with an address and a number; it has no behaviour of its own.
    /// </summary>
    public class CRC_Data
    {
        public Address address;
        public NumberOfBytes number;
        public UInt16 crc;

        public CRC_Data(Address a, NumberOfBytes n, UInt16 crc)
        {
            address = a;
            number = n;
            this.crc = crc;
        }
    }

    public class HexFilePic18Handler
    {
        /// <summary>
        /// Static, so any conversion on any instance overwrites it. It holds the CRC list of the
        /// returned image, or null when there was no data or the conversion failed.
        /// </summary>
        public static List<UInt16> hexCRC_Pic18 = null;

        DataGridView dgv;
        String FileFilter = "Profiles|*.hex";
        String FileDialogTitle = "Load Pic18 hex-file";

        FileStream fileStream = null;
        StreamReader streamReader = null;
        public List<byte[]> hexData = null;
        public String SourcePath = "";

        /// <summary>
        /// Image of flash from address 0 up to, but not including, BootloaderStartAddress; null
        /// when the conversion failed.
        /// </summary>
        public byte[] flashMemory = null;

        public HexFilePic18Handler(DataGridView dgv)
        {
            this.dgv = dgv;
        }

        /// <summary>
        /// Returns false, with hexData null, when the file is missing or any ':' record fails to
        /// parse or fails its checksum; other lines are ignored. It returns true whenever the file
        /// was read, even if the conversion leaves flashMemory null; in that case only the grid is
        /// cleared.
        /// </summary>
        public Boolean Load(String source)
        {
            if (File.Exists(source))
            {

                fileStream = new FileStream(source, FileMode.Open, FileAccess.Read);

                streamReader = new StreamReader(fileStream);
                hexData = new List<byte[]>();

                while (streamReader.EndOfStream == false)
                {

                    string line = streamReader.ReadLine();
                    
                    if (line.StartsWith(":"))
                    {
                        byte[] byteArray = Converter.HexStringToByteArray(line);

                        if (byteArray == null)
                        {
                            hexData = null;
                            streamReader.Close();
                            MessageBox.Show("Hex file is corrupt!");
                            return false;
                        }
                        if (!verifyCheckSumm(byteArray))
                        {
                            hexData = null;
                            streamReader.Close();
                            MessageBox.Show("Hex file is corrupt!");
                            return false;
                        }
                        hexData.Add(byteArray);
                    }
                }
                if (streamReader != null)
                {
                    streamReader.Close();
                    streamReader.Dispose();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
            else
            {
                SourcePath = "";
                hexData = null;
                MessageBox.Show("Pic18: Kein Quelldatei existiert!");
                return false;
            }

            // Conversion runs only after the file is closed and every record has passed its
            // checksum.
            flashMemory = dataListToFlashMemory(hexData);

            if (flashMemory == null)
            {
                if (dgv != null)
                    dgv.Rows.Clear();
            }

            SourcePath = source;
            return true;
        }

        /// <summary>
        /// Turns the records into a flash image and also refreshes the grid and hexCRC_Pic18. Null
        /// input, a record shorter than five bytes or a record type above 5 yields null.
        /// </summary>
        private byte[] dataListToFlashMemory(List<byte[]> data)
        {
            byte[] flash = null;
            byte[] new_flash = null;
            int pageOffset = 0;

            Boolean error = false;

            if (data == null)
            {
                hexCRC_Pic18 = null;
                return null;
            }

            // Erased state: every byte that no record writes reads 0xFF.
            flash = new byte[Microcontroller.END_FLASH];

            for(int i=0; i<flash.Length; ++i)
            {
                flash[i] = 0xFF;
            }

            //DataGridView clearen (wenn vorhanden...)
            if (dgv != null)
                dgv.Rows.Clear();

            pageOffset = 0;

            foreach (byte[] line in data)
            {
                if (line.Length >= 5)
                {
                    switch (line[3])
                    {
                        case 0: //Data
                            // Data is placed only while no nonzero type-4 offset is active.
                            // Records that follow such an offset are dropped rather than written
                            // at their 16-bit address.
                            if (pageOffset == 0)
                            {
                                // Intel-HEX layout: byte 0 is the data count, bytes 1-2 the
                                // big-endian address, byte 3 the type, then the data and the
                                // checksum. E.g. count 0x04 at address bytes 0x01 0x20 writes
                                // flash[0x0120..0x0123].
                                int address = (line[1] << 8) | line[2];
                                for (int i = 4; i < line[0] + 4; i++)
                                {
                                    flash[address + (i - 4)] = line[i];
                                }
                            }
                            break;
                        case 1:
                            break;
                        case 2: //Offset: Seitenoffset?
                            break;
                        case 3:
                            break;
                        case 4: //Offset: Seitenoffset?
                            // Type 4 carries the upper 16 address bits in its two data bytes; e.g.
                            // 0x00 0x30 sets pageOffset to 0x0030.
                            pageOffset = (line[4] << 8) | line[5];
                            break;
                        case 5:
                            break;
                        default:
                            // Any type above 5 stops the loop and discards the whole image.
                            error = true;
                            MessageBox.Show("Hex data is corrupt!");
                            break;
                    }
                    if (error)
                    {
                        MessageBox.Show("Hex data is corrupt!");
                        flash = null;
                        break;
                    }
                }
                else
                {
                    MessageBox.Show("Hex data is corrupt!");
                    flash = null;
                    break;
                }
            }

            if (flash != null)
            {
                /* hier kommt die Flash-Fixierung
                 * ich kopiere die ersten 4 Bytes direkt vor die Bootloader-Startadresse
                 * und trage danach den 4 Byte Sprungbefehl am Anfang ein
                 * */
                int i_new = 0;
                // This must run after all records are placed and before the jump is written. The
                // application's first four bytes are copied to the four bytes just below
                // BootloaderStartAddress, so they survive being overwritten at address 0.
                for (int i = BootloaderInformations.BootloaderStartAddress - 4; i < BootloaderInformations.BootloaderStartAddress; i++)
                {
                    flash[i] = flash[i_new++];
                }

                // Addresses 0-3 become a two-word jump stored low byte first, with 0xEF and 0xF0
                // as the high bytes of the two words. Its operand is the word address of
                // BootloaderStartAddress + 2, i.e. that byte address shifted right by one. E.g. a
                // start address of 0x1000 gives target 0x1002 and word 0x0801, so flash[0] = 0x01
                // and flash[2] = 0x08.
                flash[0x0001] = 0xEF;
                flash[0x0000] = (byte)(((BootloaderInformations.BootloaderStartAddress + 2) >> 1) & 0xFF);       // low byte logisch sowie physisch...
                flash[0x0003] = 0xF0;
                flash[0x0002] = (byte)(((BootloaderInformations.BootloaderStartAddress + 2) >> 9) & 0xFF);

                /*create the datagridview*/
                for (int i = 0; i < Microcontroller.END_FLASH / 16; i++)
                {
                    if (dgv != null)
                        dgv.Rows.Add();
                }

                /*
                * convert the sector byte array into a datatable
                * */
                for (int i = 0; i < Microcontroller.END_FLASH / 16; i++)
                {
                    //Adressen eintragen
                    if (dgv != null)
                        dgv[0, i].Value = (i * 16).ToString("X6");

                    int j = 0;

                    for (int k = 1; k < 9; k++)
                    {
                        // Each grid row shows 16 bytes as eight 16-bit words, low byte first; e.g.
                        // bytes 0x34 0x12 give the number 0x1234.
                        ushort number = (ushort)((flash[i * 16 + j + 1] << 8) | flash[i * 16 + j]);

                        if (dgv != null)
                        {
                            dgv[k, i].Value = Converter.numberToHexString(number);
                            // Word k of row i starts at byte b = i*16 + (k-1)*2. The test b + 2 >
                            // BootloaderStartAddress - 4 therefore marks every word from
                            // BootloaderStartAddress - 4 upward, i.e. the relocated bytes and
                            // everything above them. The second clause marks the two jump words at
                            // address 0.
                            if (((i * 16) + (k * 2)) > BootloaderInformations.BootloaderStartAddress - 4 ||
                                (i == 0 && (k == 1 || k == 2)))
                            {
                                dgv.Rows[i].Cells[k].Style.BackColor = Color.Cyan;
                            }
                        }
                        j += 2;
                    }
                }

                try
                {
                    // The image is cut at BootloaderStartAddress. If that exceeds END_FLASH,
                    // Array.Copy throws and the result is null.
                    new_flash = new byte[BootloaderInformations.BootloaderStartAddress];
                    Array.Copy(flash, new_flash, new_flash.Length);
                }
                catch(Exception ex)
                {
                    new_flash = null;
                    MessageBox.Show("dataListToFlashMemory error:" + Environment.NewLine + ex.Message);
                }
            }

            if (new_flash != null)
            {
                // The CRC covers only the cut image, so bytes at and above the bootloader start
                // never affect it.
                hexCRC_Pic18 = CrcHandler.CalcListCRC(new_flash);
            }
            else
            {
                hexCRC_Pic18 = null;
            }

            return new_flash;
        }

        /// <summary>
        /// Sums every byte except the last, takes the two's complement and keeps the low byte,
        /// which must equal the last byte. E.g. 02 00 00 04 00 01 sums to 7, so the checksum must
        /// be 0xF9. For arrays of two bytes or fewer the sum stays 0, so only a final 0 passes.
        /// </summary>
        private bool verifyCheckSumm(byte[] b)
        {
            bool isChecksummOk = false;
            int addition = 0;

            if (b != null)
            {
                if (b.Length > 2)
                {
                    for (int i = 0; i < b.Length - 1; i++)
                    {
                        addition += b[i];
                    }
                    addition = ~addition;
                    addition++;
                    addition = addition & 0xff;
                }
                if (addition == b[b.Length - 1])
                    isChecksummOk = true;
            }

            return isChecksummOk;
        }
    }
}
