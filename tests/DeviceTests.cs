/*
 * Runs device jobs of the main window against the board process on /dev/ttyUSB9: connecting and
 * loading every component, scanning material numbers, and the error paths of a refused config, a
 * silent port and bad scans. Run opens the window with every component on and closes it even when
 * the job fails. Scan submits text to the scan field. WaitForTheClock waits for the last logged
 * step and checks the earlier ones.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SerialConnection;
using Xunit;

namespace ObleNia.Tests
{
    /// <summary>
    /// Jobs that talk to the device: they need the board stand-in on Port (stubs/start-board.sh)
    /// and stubs/bin/libptyuart.so preloaded, as README's test command does.
    /// </summary>
    public class DeviceTests
    {
        /// <summary>
        /// The board process's port; Run uses it unless a test passes another.
        /// </summary>
        const string Port = "/dev/ttyUSB9";

        /// <summary>
        /// The main window in a working folder, all components on, the stand-in's port chosen.
        /// </summary>
        static void Run(bool scanner, Action<Form1> job, string port = Port)
        {
            // Settings are set after Ui.Start resets them and before Ui.Open, since the window
            // takes the port at start, as the first assertion checks.
            Ui.Start();
            Ui.WorkFolder();
            var settings = Properties.Settings.Default;
            settings.HMI_CHECKED = settings.BASIS_CHECKED = settings.IMAGES_CHECKED = settings.CONFIG_CHECKED = true;
            settings.START_WITH_SCANNER = scanner;
            settings.COM = port;
            Form1 form = Ui.Open();
            try
            {
                Assert.Equal(port, Form1.com);
                job(form);
            }
            finally
            {
                form.Close();
                form.Dispose();
            }
        }

        static void Scan(Form1 form, string text)
        {
            TextBox scan = Ui.Get<TextBox>(form, "txtScan");
            scan.Text = text;
            // OnKeyDown is called by reflection with Return, which submits the scanned text.
            Ui.Call(scan, "OnKeyDown", new KeyEventArgs(Keys.Return));
        }

        static string WaitForTheClock(Form1 form)
        {
            // Setting the clock is the last step logged, awaited for up to 30 seconds; a failure
            // reports the log and the boxes seen. Version 1.2 comes from the bytes 1 and 2 that
            // the board answers to the HMI.
            Assert.True(Ui.Pump(() => Ui.Log(form).Contains("Zeit wurde erfolgreich gestzt."), 30000), Ui.Log(form) + string.Join("|", Ui.Boxes));
            string log = Ui.Log(form);
            Assert.Contains("HMI: Bootloader Version: 1.2", log);
            Assert.Contains("HMI: Flash erfolgreich geladen", log);
            Assert.Contains("HMI: Ext. flash ist erfolgreich geladen", log);
            Assert.Contains("HMI: Ext. EEPROM ist erfolgreich geladen", log);
            Assert.Contains("Basis: App gestartet", log);
            Assert.Empty(Ui.Boxes);
            return log;
        }

        [Fact]
        public void ConnectAndProgramDeviceProgramEachComponentAndSetTheClock()
        {
            Run(false, form =>
            {
                Properties.Settings.Default.RELOAD_HMI_HEX = true;
                form.btnConnect.PerformClick();
                Assert.Equal("Disconnect", form.btnConnect.Text);
                Ui.Get<Button>(form, "btnLoad").PerformClick();
                WaitForTheClock(form);
            });
        }

        [Fact]
        public void AScanOfAnAssignedMaterialNumberProgramsByItself()
        {
            Run(true, form =>
            {
                // Three fields split by #, the first two logged as material and serial number; in
                // scanner mode the scan alone starts the run.
                Scan(form, "4711#SN0001#PO42");
                string log = WaitForTheClock(form);
                Assert.Contains("Materialnummer: 4711", log);
                Assert.Contains("Serialnummer: SN0001", log);
            });
        }

        [Fact]
        public void ATakenRedundancyAreaStopsTheRunBeforeAnythingIsWritten()
        {
            Run(false, form =>
            {
                Properties.Settings.Default.RELOAD_HMI_HEX = true;
                // The entry appended at address 300 takes the redundancy area, so the run stops
                // with one box and disconnected, before any external EEPROM step is logged.
                File.AppendAllText(Path.Combine(Environment.CurrentDirectory, "V1", "MR_U.EEPROM.1.0.config"), "INT;300;1;7\n");
                form.btnConnect.PerformClick();
                Ui.Get<Button>(form, "btnLoad").PerformClick();
                Assert.True(Ui.Pump(() => Ui.Boxes.Count > 0 && form.btnConnect.Text == "Connect"));
                Assert.Equal(new[] { "Error: Redundanz Bereich in Config-Datei ist nicht frei!" }, Ui.Boxes);
                Assert.DoesNotContain("Ext. EEPROM", Ui.Log(form));
            });
        }

        [Fact]
        public void ASilentDeviceGetsTheCommandTwiceMoreThenTheRunStopsWithATimeout()
        {
            const string silentPort = "/dev/ttyUSB6";
            string received = Path.GetTempFileName();
            // socat links a pseudo-terminal at silentPort and writes all it receives to the temp
            // file; nothing answers.
            var socat = Process.Start("socat", "pty,raw,echo=0,link=" + silentPort + " SYSTEM:'cat >" + received + "'");
            try
            {
                // The window must find the port when it opens, so the link has to exist first.
                Assert.True(Ui.Pump(() => File.Exists(silentPort)));
                Run(false, form =>
                {
                    Properties.Settings.Default.RELOAD_HMI_HEX = true;
                    form.btnConnect.PerformClick();
                    Ui.Get<Button>(form, "btnLoad").PerformClick();
                    Assert.True(Ui.Pump(() => Ui.Boxes.Count > 0, 9000));
                    Assert.Equal(new[] { "Error: Timeout!" }, Ui.Boxes);
                    Assert.Equal("Connect", form.btnConnect.Text);
                }, silentPort);
                // The first command, ReadBootloaderVersion to the HMI, framed three times.
                string bytes = BitConverter.ToString(File.ReadAllBytes(received));
                // BitConverter joins hex pairs with hyphens; the pattern is STX, HMI address 0x20,
                // PC address 0x0A and command 0xE0.
                Assert.Equal(3, Regex.Matches(bytes, "02-20-0A-E0-").Count);
            }
            finally
            {
                socat.Kill();
                File.Delete(received);
                File.Delete(silentPort);
            }
        }

        [Fact]
        public void ThePortOpensAgainAfterADisconnectAndStillReceives()
        {
            using (var port = new SerialPortHandler(Port, 115200))
            {
                Assert.True(port.Connect());
                port.Disconnect();
                Assert.True(port.Connect());
                port.Transmit("SET_TIME 2026:12:14:00:00:00");
                string answer = "";
                Assert.True(Ui.Pump(() =>
                {
                    // getChar gives 0xFFFF when nothing is waiting, so each pump drains what has
                    // arrived until the board's SET_TIME_OK line is in.
                    for (ushort c = port.getChar(); c != 0xFFFF; c = port.getChar()) answer += (char)c;
                    return answer.Contains("SET_TIME_OK\r\n");
                }));
            }
        }

        /// <summary>
        /// The assignment XML maps only 4711, and the second scan lacks the # separators; either
        /// way nothing connects and the scan field stays enabled.
        /// </summary>
        [Theory]
        [InlineData("9999#SN0001#PO42", "Materialnummer ist ungültig!")]
        [InlineData("4711-SN0001-PO42", "Scanner Informationen Format ist ungültig!")]
        public void AScanThatIsNotAssignedOrMalformedDoesNotConnect(string text, string message)
        {
            Run(true, form =>
            {
                Scan(form, text);
                Assert.True(Ui.Pump(() => Ui.Boxes.Count > 0));
                Assert.EndsWith(message, Ui.Boxes[0]);
                Assert.Equal("Connect", form.btnConnect.Text);
                Assert.True(Ui.Get<TextBox>(form, "txtScan").Enabled);
            });
        }

        [Fact]
        public void ProgramDeviceWithoutAnAssignmentSaysThereIsNoData()
        {
            Run(true, form =>
            {
                // Clearing the assignments read at start leaves the load handler nothing to
                // program.
                QRcodeInfos.Clear();
                Ui.Call(form, "btnLoad_Click", form, EventArgs.Empty);
                Assert.True(Ui.Pump(() => Ui.Boxes.Count > 0));
                Assert.Equal("Keine Daten sind vorhanden!", Ui.Boxes[0]);
            });
        }
    }
}
