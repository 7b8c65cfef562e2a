/*
 * Parses Intel-HEX text for a PIC32 board, from a file or from an embedded resource, into one byte
 * array per memory segment. The constructor picks segment bounds by board name and masks them to
 * physical addresses. Load and LoadFromResources fill hexData with checksum-verified records and
 * then call dataListToFlashMemory. That method places each data record in the segment that
 * FindSegment finds for its address, then lays all segments out in the grid. The order of Memory
 * and the order of the arrays in the result must match, because a FindSegment index selects both.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;

namespace ObleNia
{
    public class HexFilePic32Handler
    {
        /*kseg 0 segment*/
        public MemorySegment kseg0_program_mem;
        public MemorySegment exception_mem;

        /*kseg 1 segment*/
        public MemorySegment kseg1_boot_mem;
        public MemorySegment debug_exec_mem;
        public MemorySegment kseg1_data_mem;
        public MemorySegment sfrs;

        //tight coupled pseudo memory
        public MemorySegment configsfrs;

        //array for the complete memory
        public List<MemorySegment> Memory;

        //member
        private DataGridView dgv;
        private String FileFilter = "Profiles|*.hex";
        private String FileDialogTitle = "Load Pic32 hex-file";

        private FileStream fileStream = null;
        private StreamReader streamReader = null;
        public List<byte[]> hexData = null;
        public String SourcePath = "";

        /// <summary>
        /// One array per segment, in the same order as Memory; null after a rejected conversion.
        /// </summary>
        public List<byte[]> flashMemory = null;

        /// <summary>
        /// A board other than "HMI" or "USB_Host" leaves the segment fields null, so the masking
        /// loop below throws.
        /// </summary>
        public HexFilePic32Handler(DataGridView dgv, String board)
        {
            this.dgv = dgv;

            SetMemorySegments(board);

            Memory = new List<MemorySegment>();
            Memory.Add(this.kseg1_data_mem);
            Memory.Add(this.exception_mem);
            Memory.Add(this.kseg1_boot_mem);
            Memory.Add(this.kseg0_program_mem);
            Memory.Add(this.sfrs);
            Memory.Add(this.debug_exec_mem);
            Memory.Add(this.configsfrs);

            foreach (MemorySegment memory in Memory)
            {
                // Masking with 0x1FFFFFFF drops the top three address bits, turning the
                // KSEG0/KSEG1 addresses into physical ones so they can be compared with the
                // addresses in the hex records. E.g. 0x9D007490 becomes 0x1D007490, and 0xA0000000
                // becomes 0.
                memory.StartAddress &= 0x1FFFFFFFL;
                memory.EndAddress &= 0x1FFFFFFFL;
            }
        }

        /// <summary>
        /// Each segment is built as (start, size, end) with size = end - start + 1; e.g. HMI
        /// program memory gives 0x9D07AB6F - 0x9D007490 + 1 = 0x736E0. After masking, the segments
        /// of one board do not overlap, and the configuration area lies directly above the debug
        /// executive area.
        /// </summary>
        private void SetMemorySegments(String board)
       {
            switch(board)
            {
                case "HMI":
                    kseg0_program_mem = new MemorySegment(0x9D007490, 0x736E0, 0x9D07AB6F);
                    exception_mem = new MemorySegment(0x9D006000, 0x01000, 0x9D006FFF);
                    kseg1_boot_mem = new MemorySegment(0x9D007000, 0x00490, 0x9D00748F);
                    debug_exec_mem = new MemorySegment(0xBFC02000, 0x00FF0, 0xBFC02FEF);
                    kseg1_data_mem = new MemorySegment(0xA0000000, 0x20000, 0xA001FFFF);
                    sfrs = new MemorySegment(0xBF800000, 0x100000, 0xBF8FFFFF);
                    configsfrs = new MemorySegment(0xBFC02FF0, 0x10, 0xBFC02FFF);
                    break;
                case "USB_Host":
                    kseg0_program_mem = new MemorySegment(0x9D007490, 0x18B70, 0x9D01FFFF);
                    exception_mem = new MemorySegment(0x9D006000, 0x01000, 0x9D006FFF);
                    kseg1_boot_mem = new MemorySegment(0x9D007000, 0x00490, 0x9D00748F);
                    debug_exec_mem = new MemorySegment(0x9FC00490, 0x000760, 0x9FC00BEF);
                    kseg1_data_mem = new MemorySegment(0xA0000000, 0x8000, 0xA0007FFF);
                    sfrs = new MemorySegment(0xBF800000, 0x100000, 0xBF8FFFFF);
                    configsfrs = new MemorySegment(0xBFC00BF0, 0x10, 0xBFC00BFF);
                    break;
            }
        }

        /// <summary>
        /// Looks the name up in the project resources: a byte array is used as is and a string is
        /// ASCII-encoded. A missing resource, or one of another type, leaves fileData null and is
        /// reported as empty; only an exception during lookup reaches the catch.
        /// </summary>
        public Boolean LoadFromResources(String source)
        {
            String hexLine;
            byte[] fileData = null;

            try
            {
                object resourData = Properties.Resources.ResourceManager.GetObject(source);
                
                // Wenn die Ressource ein byte-Array ist, direkt verwenden
                if (resourData is byte[])
                    fileData = (byte[])resourData;
                // Wenn sie ein String ist, kodieren
                else if (resourData is String)
                {
                    string s = (String)resourData;
                    fileData = Encoding.ASCII.GetBytes(s);
                }
            }
            catch
            {
                MessageBox.Show("Ressource nicht gefunden: " + source);
                return false;
            }

            if (fileData == null || fileData.Length == 0)
            {
                MessageBox.Show("Ressource ist leer oder ungültig!");
                return false;
            }

            MemoryStream memoryStream = new MemoryStream(fileData);

            // The using block disposes the reader on every exit, including the early returns for a
            // corrupt record.
            using (StreamReader HexReader = new StreamReader(memoryStream))
            {
                hexData = new List<byte[]>();

                while(HexReader.EndOfStream == false)
                {
                    hexLine = HexReader.ReadLine();
                    if (hexLine.StartsWith(":"))
                    {
                        byte[] line = Converter.HexStringToByteArray(hexLine);

                        if (line == null)
                        {
                            hexData = null;
                            MessageBox.Show("Hex-Datei ist beschädigt!");
                            return false;
                        }
                        if (!verifyCheckSumm(line))
                        {
                            hexData = null;
                            MessageBox.Show("Hex-Datei ist beschädigt!");
                            return false;
                        }
                        hexData.Add(line);
                    }
                }
            }

            // SourcePath is set before the conversion, so it names this resource even when the
            // conversion fails. A failed conversion also drops hexData.
            SourcePath = source;
            flashMemory = dataListToFlashMemory(hexData);
            if (flashMemory == null) hexData = null;
            return flashMemory != null;
        }

        /// <summary>
        /// On any rejected record, also one outside every segment, hexData is set to null and
        /// false is returned. SourcePath keeps its previous value on a corrupt record.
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
                // Unlike the record failures, a missing file clears SourcePath but leaves hexData
                // as it was.
                SourcePath = "";
                MessageBox.Show("Pic32: Kein Quelldatei existiert!");
                return false;
            }

            // Set before the conversion, so a record outside every segment still leaves SourcePath
            // naming this file.
            SourcePath = source;

            flashMemory = dataListToFlashMemory(hexData);
            if (flashMemory == null) hexData = null;
            return flashMemory != null;
        }

        /// <summary>
        /// Returns one array per segment, each filled with 0xFF first. It returns null on a record
        /// shorter than five bytes, a type above 5 or a data record outside every segment. Null
        /// input gives an empty list, not null.
        /// </summary>
        private List<byte[]> dataListToFlashMemory(List<byte[]> data)
        {
            byte[] text = null;
            byte[] exception = null;
            byte[] fist_boot = null;
            byte[] data_mem = null;
            byte[] sfrs = null;
            byte[] debug_exec = null;
            byte[] configSfr_debug_exec = null;

            List<byte[]> flash = new List<byte[]>();
            int pageOffset = 0;

            Boolean error = false;

            if (data == null) return flash;

            text = new byte[kseg0_program_mem.Size]; //Umwandlung von long auf int
            exception = new byte[exception_mem.Size];
            fist_boot = new byte[kseg1_boot_mem.Size];
            data_mem = new byte[kseg1_data_mem.Size];
            sfrs = new byte[this.sfrs.Size];
            debug_exec = new byte[debug_exec_mem.Size];
            configSfr_debug_exec = new byte[configsfrs.Size];
            //Bilde ein Array aus den Arrays der einzelnen Speichersektionen
            flash.Add(data_mem);
            flash.Add(exception);
            flash.Add(fist_boot);
            flash.Add(text);
            flash.Add(sfrs);
            flash.Add(debug_exec);
            flash.Add(configSfr_debug_exec);

            //Flashmemory auf 0XFF initialisieren
            foreach (byte[] sector in flash)
                for (int i = 0; i < sector.Length; i++)
                {
                    sector[i] = 0xFF;
                }

            //DataGridView clearen (wenn vorhanden...)
            if (dgv != null)
                dgv.Rows.Clear();

            pageOffset = 0;

            //Die einzelnen Segment des Hex-Files kopieren in die einzelnen Speichersektionen
            foreach (byte[] line in data)
            {
                if (line.Length >= 5)
                {
                    switch (line[3])
                    {
                        case 0: //Data
                            // The 32-bit address joins the type-4 upper half with the record's
                            // 16-bit address. E.g. pageOffset 0x1D00 and address 0x7490 give
                            // 0x1D007490, which for HMI falls in kseg0_program_mem at offset 0 of
                            // its array.
                            int address = (line[1] << 8) | line[2];
                            address |= pageOffset << 16;

                            // Only the record's first address is looked up; all of its data bytes
                            // go to consecutive offsets in that same segment.
                            int segmIndex = this.FindSegment((uint)address);

                            if (segmIndex != -1)
                            {
                                for (int i = 4; i < line[0] + 4; i++)
                                {
                                    int actAddr = address + (i - 4);
                                    flash[segmIndex][actAddr - Memory[segmIndex].StartAddress] = line[i];
                                }
                            }
                            else
                            {
                                // A record outside every segment aborts at once with null, and the
                                // grid stays empty because it was cleared above.
                                MessageBox.Show("Hex Data entspricht nicht den Flashmemory");
                                return null;
                            }
                            break;
                        case 1:
                            break;
                        case 2: //Offset: Seitenoffset?
                            break;
                        case 3:
                            break;
                        case 4: //Offset: Seitenoffset?
                            // Type 4 carries the upper 16 address bits in its two data bytes; the
                            // value stays in force for all following data records.
                            pageOffset = (line[4] << 8) | line[5];
                            break;
                        case 5:
                            break;
                        default:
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
            
            // Grid rows accumulate across segments: each segment adds Length/16 rows plus one
            // empty separator row, and lineNumber is the first row of the next block. E.g. an HMI
            // data segment of 0x20000 bytes fills rows 0 to 0x1FFF, the separator is row 0x2000,
            // and the next segment starts at row 0x2001.
            int lineNumber = 0;

            if (flash != null)
            {
                foreach (byte[] sector in flash)
                {
                    /*create the datagridview*/
                    for (int i = 0; i < sector.Length / 16; i++)
                    {
                        if (dgv != null)
                            dgv.Rows.Add();
                    }

                    /*
                     * convert the sector byte array into a datatable
                     * */
                    for (int i = 0; i < sector.Length / 16; i++)
                    {
                        //Adressen eintragen
                        if (dgv != null)
                            dgv[0, i + lineNumber].Value = Converter.numberToHexString((ushort)((i + lineNumber) * 16));

                        int j = 0;
                        for (int k = 1; k < 9; k++)
                        {
                            // Eight 16-bit words per row, low byte first; e.g. bytes 0x34 0x12
                            // give the number 0x1234.
                            ushort number = (ushort)((sector[i * 16 + j + 1] << 8) | sector[i * 16 + j]);

                            if (dgv != null)
                            {
                                dgv[k, i + lineNumber].Value = Converter.numberToHexString(number);
                            }
                            j += 2;
                        }
                    }
                    //add seperation line
                    if (dgv != null)
                        dgv.Rows.Add();

                    lineNumber += ((sector.Length / 16) + 1);
                }
            }

            return flash;
        }

        /// <summary>
        /// Linear search over Memory with inclusive bounds, compared against the masked addresses.
        /// The first match wins, and -1 means no segment contains the address.
        /// </summary>
        private int FindSegment(uint address)
        {
            int index = -1;
            for (int i = 0; i < Memory.Count; i++)
            {
                if (address >= Memory[i].StartAddress
                                    && address <= Memory[i].EndAddress)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Same two's-complement record checksum as the PIC18 handler: the bytes before the last
        /// are summed and negated, and the low byte must equal the last byte.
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

    /// <summary>
    /// Address range of one memory area. The constructor takes the size between start and end. Size
    /// sets each array's length in dataListToFlashMemory, and StartAddress is subtracted there to
    /// turn an address into an array offset.
    /// </summary>
    public class MemorySegment
    {
        public long StartAddress;
        public long EndAddress;
        public long Size;
        /// <summary>
        /// Set equal to StartAddress and EndAddress at construction, and left out of the masking in
        /// HexFilePic32Handler, so they keep the unmasked addresses.
        /// </summary>
        public long VirtualStartAddress;
        public long VirtualEndAddress;

        public MemorySegment(long StartAddress, long Size, long EndAddress)
        {
            this.StartAddress = StartAddress;
            this.EndAddress = EndAddress;
            this.Size = Size;
            this.VirtualStartAddress = StartAddress;
            this.VirtualEndAddress = EndAddress;
        }
    }
}
