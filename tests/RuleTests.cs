/*
 * Checks rules that need no device: the CRC and the framing of a data packet, the choice of chip,
 * the folder check, and loading hex and image files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace ObleNia.Tests
{
    public class RuleTests
    {
        [Fact]
        public void CrcHasTheCheckValueAndIsZeroOverAPacketBody()
        {
            // 0x31C3 is the check value of this CRC over the ASCII digits 1 to 9.
            Assert.Equal(0x31C3, CrcHandler.CalcCRC(Encoding.ASCII.GetBytes("123456789")));

            var handler = new ConnectionHandler(new TextBox(), new ToolStripStatusLabel(), new ToolStripProgressBar(), new ToolStripStatusLabel(),
                new Button(), new RadioButton(), new RadioButton(), new Button(), new ComboBox(), new ComboBox(), new TextBox());
            // The payload holds 0x02, 0x10 and 0x03, the STX, DLE and ETX bytes, so the packet
            // must escape each of them.
            byte[] packet = handler.CreateDataPacket(0x20, new byte[] { 0x02, 0x10, 0x03, 0x41 }, null, null, ConnectionHandler.Command.ProgramFlash);

            Assert.Equal(0x02, packet[0]);
            Assert.Equal(0x03, packet[packet.Length - 1]);
            var body = new List<byte>();
            // Undoes the escaping: a 0x10 means the next byte is taken as it is. The body is
            // destination 0x20, sender 0x0A, command 0xE4 and the payload unchanged, followed by
            // the CRC.
            for (int i = 1; i < packet.Length - 1; i++)
                body.Add(packet[i] == 0x10 ? packet[++i] : packet[i]);
            Assert.Equal(new byte[] { 0x20, 0x0A, 0xE4, 0x02, 0x10, 0x03, 0x41 }, body.Take(7));
            // With its CRC appended high byte first, the body's CRC comes out 0.
            Assert.Equal(0, CrcHandler.CalcCRC(body.ToArray()));
        }

        [Fact]
        public void ChosenChipSetsTheBootloaderStartAndAnUnknownNameKeepsIt()
        {
            Microcontroller.SetDevice("18F47K42");
            BootloaderInformations.Set("18F47K42");
            Assert.Equal(0x1F000, BootloaderInformations.BootloaderStartAddress);
            Assert.Equal(0x80, Microcontroller.WRITE_FLASH_BLOCKSIZE);

            // An unknown chip name leaves the previous chip's name and flash end in place.
            Microcontroller.SetDevice("18F99X99");
            Assert.Equal("18F47K42", Microcontroller.NAME);
            Assert.Equal(0x20000, Microcontroller.END_FLASH);
        }

        [Fact]
        public void FolderWithOneFileOfEachKindIsAcceptedAndAFileWithoutVersionIsPassedOver()
        {
            string v1 = Path.Combine(Ui.WorkFolder(), "V1");
            // The added name has X where a version number belongs, so it is passed over and the
            // 5.11 hex is kept; 8 matches the DEVICE_ID in the config.
            string[] files = Directory.GetFiles(v1).Concat(new[] { Path.Combine(v1, "MR.HMI_PIC32.X.11.hex") }).ToArray();
            Datensatz set = SourceLoader.VerifyFolderAndSetData(files, 8);
            Assert.NotNull(set);
            Assert.EndsWith("MR.HMI_PIC32.5.11.hex", set.HexFilePic32_HMI.Path);
            Assert.EndsWith("MR_U.EEPROM.1.0.config", set.Config.Path);
        }

        [Fact]
        public void AHexFileThatIsCorruptOrOutsideTheFlashIsRefusedAndLeftFree()
        {
            Ui.Start();
            string file = Path.Combine(Ui.WorkFolder(), "V1", "MR.HMI_PIC32.5.11.hex");
            string[] good = File.ReadAllLines(file);
            var hmi = new HexFilePic32Handler(null, "HMI");

            // The record's checksum byte doesn't match its bytes, so the file is corrupt.
            File.WriteAllLines(file, new[] { ":0100000000FE" });
            Assert.False(hmi.Load(file));
            // A valid file whose upper address 0x1E00 differs from the good file's 0x1D00 is
            // refused as outside the flash, and hexData stays null.
            File.WriteAllLines(file, new[] { Ui.Record(0, 4, 0x1E, 0x00), Ui.Record(0, 0, 1), Ui.Record(0, 1) });
            Assert.False(hmi.Load(file));
            Assert.Null(hmi.hexData);
            File.WriteAllLines(file, good);
            Assert.True(hmi.Load(file));
            Assert.Equal(new[] { "Hex file is corrupt!", "Hex Data entspricht nicht den Flashmemory" }, Ui.Boxes);
        }

        [Fact]
        public void AnImageThatAnotherProgramReadsLoads()
        {
            Ui.Start();
            string file = Path.Combine(Ui.WorkFolder(), "V1", "MR.IMAGES.1.0.dat");
            var images = new Images();
            // The file stays open through another handle while Load reads it.
            using (File.OpenRead(file))
                Assert.True(images.Load(file));
            Assert.Equal(File.ReadAllBytes(file), images.Data.Take(5000));
        }

        [Theory]
        [InlineData("MR_U.EEPROM.1.0.config", null)]
        [InlineData(null, "MR.HMI_PIC32.6.0.hex")]
        public void FolderWithAMissingOrDoubledKindIsRefused(string removed, string added)
        {
            string v1 = Path.Combine(Ui.WorkFolder(), "V1");
            // Removing the config or adding a second HMI hex each make the folder be refused.
            if (removed != null) File.Delete(Path.Combine(v1, removed));
            if (added != null) File.Copy(Path.Combine(v1, "MR.HMI_PIC32.5.11.hex"), Path.Combine(v1, added));
            Assert.Null(SourceLoader.VerifyFolderAndSetData(Directory.GetFiles(v1), 8));
        }
    }
}
