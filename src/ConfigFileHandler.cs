/*
 * Loads a text config file into EEPROM write blocks and answers whether address ranges are still
 * unused by them. Load reads the non-comment lines, turns recognized entries into ConfigDataFormat
 * objects and passes the list to verifyAddressFildsAndBuildDataArray. That method checks validity,
 * bounds and overlaps, lays values out byte by byte and groups writable bytes into contiguous
 * blocks. The result is stored in configData, which AreaIsFree and RedundancyAreaIsFree read, so
 * Load must succeed first; while configData is null both report the area as not free
 * (RedundancyAreaIsFree only when asked to check).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ObleNia
{
    public class ConfigFileHandler
    {
        private FileStream fileStream = null;
        private StreamReader streamReader = null;

        public ConfigData configData = null;
        public String SourcePath = "";
        public const byte SCANN_DATA_START_ADDRESS = 90;
        public const int SCANN_DATA_LENGHT = 38;
        /// <summary>
        /// Upper bound of the address space. It is passed as maxAddress to each entry and to
        /// verification, and AreaIsFree uses it as the highest allowed end.
        /// </summary>
        private const int MAX_DATA_LENGHT = 32768;

        /// <summary>
        /// Records source in SourcePath and returns true only when the file exists and verification
        /// passes. On failure it shows a message box, clears SourcePath and returns false with
        /// configData null. devID is the value each DEVICE_ID byte must equal.
        /// </summary>
        public bool Load(String source, int devID)
        {
            if (File.Exists(source))
            {
                fileStream = new FileStream(source, FileMode.Open, FileAccess.Read);
                streamReader = new StreamReader(fileStream);

                configData = new ConfigData();

                string line;
                List<ConfigDataFormat> cdList = new List<ConfigDataFormat>();

                while (!streamReader.EndOfStream)
                {
                    line = streamReader.ReadLine();

                    line = line.Trim();

                    // Lines starting with # and blank lines are skipped. Other lines need at least
                    // four ';'-separated fields, and extra fields are ignored. Lines with an
                    // unrecognized type are dropped without failing the load.
                    if (line.StartsWith("#") == false && line != "")
                    {
                        String[] row = line.Split(';');

                        if (!(row.Length < 4))
                        {
                            if (row[0] == "DEVICE_ID" || row[0] == "NO_WRITE"
                            || row[0] == "SW_VERSION" || row[0] == "HEX" || row[0] == "INT")
                            {
                                ConfigDataFormat cd = new ConfigDataFormat(row[0], row[1], row[2], row[3], MAX_DATA_LENGHT);

                                cdList.Add(cd);
                            }
                        }
                    }
                }

                if (streamReader != null) { streamReader.Close(); streamReader.Dispose(); }
                if (fileStream != null) { fileStream.Close(); fileStream.Dispose(); }

                // The out parameter replaces configData, so the empty instance created above is
                // discarded. An empty entry list passes verification but leaves configData null
                // while Load still returns true.
                if (verifyAddressFildsAndBuildDataArray(cdList, MAX_DATA_LENGHT, devID, out configData) == false)
                {
                    MessageBox.Show("Etwas ist faul in Datei '.config'!");
                    SourcePath = "";
                    return false;
                }
            }
            else
            {
                configData = null;
                MessageBox.Show("Config: Kein Quelldatei existiert!");
                SourcePath = "";
                return false;
            }

            SourcePath = source;

            return true;
        }

        /// <summary>
        /// Runs four passes over the entries and stops at the first failing pass: range validation,
        /// overlap detection, byte layout with the device id check, and block building. On any
        /// error it returns false and sets configData to null.
        /// </summary>
        private bool verifyAddressFildsAndBuildDataArray(List<ConfigDataFormat> cdList, int maxAddress, int devID, out ConfigData configData)
        {
            bool foundErro = false;
            int maxFlashAdress = 0;
            byte[] byteArray = null;

            configData = null;


            foreach (ConfigDataFormat cd in cdList)
            {
                // An entry holding -1 was rejected during parsing. The running maximum of address
                // + count sizes the array; for example, entries at 10 with 4 bytes and at 0 with 2
                // bytes give 14.
                if (cd.intAddress != -1 && cd.intNumberOfBytes != -1)
                {
                    maxFlashAdress = (maxFlashAdress >= (cd.intAddress + cd.intNumberOfBytes)) ? maxFlashAdress : (cd.intAddress + cd.intNumberOfBytes);

                    if (maxFlashAdress > maxAddress)
                    {
                        foundErro = true;
                        break;
                    }
                }
                else
                {
                    foundErro = true;
                    break;
                }
            }

            // With no entries maxFlashAdress stays 0, so nothing is built and the method returns
            // true with configData null.
            if (!foundErro && (maxFlashAdress > 0))
            {
                byteArray = new byte[maxFlashAdress];

                Array.Clear(byteArray, 0, maxFlashAdress);

                foreach (ConfigDataFormat cd in cdList)
                {
                    // Each byte an entry covers is marked 0xff, and meeting a byte that is already
                    // marked means two entries overlap. For example, ranges 10..13 and 12..15
                    // collide at 12.
                    for (int i = cd.intAddress; i < cd.intAddress + cd.intNumberOfBytes; i++)
                    {
                        if (byteArray[i] != 0xff)
                        {
                            byteArray[i] = 0xff;
                        }
                        else
                        {
                            foundErro = true;
                            break;
                        }
                    }

                    if (foundErro)
                        break;
                }

                if (!foundErro)
                {
                    DataByte[] flashData = new DataByte[maxFlashAdress];

                    foreach (ConfigDataFormat cd in cdList)
                    {
                        for (int i = cd.intAddress; i < (cd.intNumberOfBytes + cd.intAddress); i++)
                        {
                            // Bytes are laid out most significant first: offset k of an n-byte
                            // entry takes intData >> 8*(n-k-1). Example: intData 0x20005 over 4
                            // bytes gives 00 02 00 05.
                            byte data = (byte)(cd.intData >> (8 * ((cd.intNumberOfBytes) - (i - cd.intAddress) - 1)));

                            // NO_WRITE bytes are still placed, so they occupy address space and
                            // split write blocks, but they are flagged as not writable.
                            bool writeEnable = cd.DataType != "NO_WRITE";

                            DataByte dataByte = new DataByte(data, writeEnable);

                            flashData[i] = dataByte;

                            if (cd.DataType == "DEVICE_ID")
                            {
                                // Each byte of a DEVICE_ID entry is compared with devID as an int,
                                // so a devID above 255 never matches. A mismatch is recorded and
                                // reported while the layout loops keep running, and block building
                                // is then skipped.
                                if (devID != data)
                                {
                                    foundErro = true;
                                    MessageBox.Show("Config: Device_ID ist falsch!");
                                }
                            }
                        }

                    }

                    if (!foundErro)
                    {
                        configData = new ConfigData();
                        int blockLength = 0;
                        byte[] bytes = new byte[flashData.Length];
                        int blockStart = 0;


                        // Splits flashData into runs of consecutive writable bytes collected in
                        // the bytes scratch buffer; a null slot (an address no entry covers) or a
                        // NO_WRITE byte closes the current run. Example: HEX at 0..1, NO_WRITE at
                        // 2 and INT at 3..4 yield two-byte blocks starting at 0 and 3.
                        for (int i = 0; i < flashData.Length; i++)
                        {
                            // blockStart is reset on every index while no block is open, so it ends
                            // up at the first byte of the next run.
                            if (blockLength == 0)
                            {
                                blockStart = i;
                            }

                            if (flashData[i] == null)
                            {
                                if (blockLength > 0)
                                {
                                    byte[] block = new byte[blockLength];
                                    Array.Copy(bytes, block, blockLength);
                                    configData.EEPROM_Data.Add(block);
                                    configData.StartAddress.Add(blockStart);
                                    blockLength = 0;
                                }
                                continue;
                            }
                            else if (flashData[i].WriteEnable)
                            {
                                bytes[blockLength] = flashData[i].Data;
                                blockLength++;
                            }
                            else
                            {
                                if (blockLength > 0)
                                {
                                    byte[] block = new byte[blockLength];
                                    Array.Copy(bytes, block, blockLength);
                                    configData.EEPROM_Data.Add(block);
                                    configData.StartAddress.Add(blockStart);
                                    blockLength = 0;
                                }
                                continue;
                            }
                        }

                        // Flushes a run that reaches the last address, because no closing slot
                        // follows it.
                        if (blockLength > 0)
                        {
                            byte[] block = new byte[blockLength];
                            Array.Copy(bytes, block, blockLength);
                            configData.EEPROM_Data.Add(block);
                            configData.StartAddress.Add(blockStart);
                            blockLength = 0;
                        }
                    }
                }
            }

            if (foundErro)
                configData = null;

            return !foundErro;
        }

        /// <summary>
        /// When checkIfFree is false the test is skipped and the area is reported free. Otherwise
        /// it behaves like AreaIsFree, but without the bounds check on BeginOfArea and EndOfArea.
        /// </summary>
        public bool RedundancyAreaIsFree(bool checkIfFree, int BeginOfArea, int EndOfArea)
        {
            bool isFree = true;

            if (checkIfFree)
            {
                if (configData == null)
                {
                    isFree = false;
                }
                else
                {
                    for (int i = 0; i < configData.EEPROM_Data.Count; i++)
                    {
                        // Ranges are inclusive. A block collides if its first byte or its last
                        // byte (start + length - 1) lies inside the area, or if it starts before
                        // the area and ends after it. Example: a block at 100 with 10 bytes ends
                        // at 109, so area 105..200 is not free.
                        if ((configData.StartAddress[i] >= BeginOfArea && configData.StartAddress[i] <= EndOfArea)
                            || ((configData.StartAddress[i] + configData.EEPROM_Data[i].Length - 1) >= BeginOfArea && configData.StartAddress[i] + configData.EEPROM_Data[i].Length - 1 <= EndOfArea)
                            || ((configData.StartAddress[i] < BeginOfArea) && ((configData.StartAddress[i] + configData.EEPROM_Data[i].Length - 1) > EndOfArea)))
                        {
                            isFree = false;
                            break;
                        }
                    }
                }
            }

            return isFree;
        }

        /// <summary>
        /// Returns false when nothing is loaded or the area reaches outside 0..MAX_DATA_LENGHT.
        /// Otherwise it applies the same inclusive overlap test as RedundancyAreaIsFree.
        /// </summary>
        public bool AreaIsFree(int BeginOfArea, int EndOfArea)
        {
            bool isFree = true;

            if (configData == null || MAX_DATA_LENGHT < EndOfArea || 0 > BeginOfArea)
            {
                isFree = false;
            }
            else
            {
                for (int i = 0; i < configData.EEPROM_Data.Count; i++)
                {
                    if ((configData.StartAddress[i] >= BeginOfArea && configData.StartAddress[i] <= EndOfArea)
                        || ((configData.StartAddress[i] + configData.EEPROM_Data[i].Length - 1) >= BeginOfArea && configData.StartAddress[i] + configData.EEPROM_Data[i].Length - 1 <= EndOfArea)
                        || ((configData.StartAddress[i] < BeginOfArea) && ((configData.StartAddress[i] + configData.EEPROM_Data[i].Length - 1) > EndOfArea)))
                    {
                        isFree = false;
                        break;
                    }
                }
            }

            return isFree;
        }
    }
}
