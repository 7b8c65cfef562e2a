using System;
using System.Windows.Forms;
using Xunit;

namespace ObleNia.Tests
{
    /// <summary>
    /// Jobs that talk to the device: they need the board stand-in on Port (stubs/start-board.sh)
    /// and stubs/bin/libptyuart.so preloaded, as README's test command does.
    /// </summary>
    public class DeviceTests
    {
        const string Port = "/dev/ttyUSB9";

        /// <summary>
        /// The main window in a working folder, all components on, the stand-in's port chosen.
        /// </summary>
        static void Run(bool scanner, Action<Form1> job)
        {
            Ui.Start();
            Ui.WorkFolder();
            var settings = Properties.Settings.Default;
            settings.HMI_CHECKED = settings.BASIS_CHECKED = settings.IMAGES_CHECKED = settings.CONFIG_CHECKED = true;
            settings.START_WITH_SCANNER = scanner;
            settings.COM = Port;
            Form1 form = Ui.Open();
            try
            {
                Assert.Equal(Port, Form1.com);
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
            Ui.Call(scan, "OnKeyDown", new KeyEventArgs(Keys.Return));
        }

        static string WaitForTheClock(Form1 form)
        {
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
                Scan(form, "4711#SN0001#PO42");
                string log = WaitForTheClock(form);
                Assert.Contains("Materialnummer: 4711", log);
                Assert.Contains("Serialnummer: SN0001", log);
            });
        }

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
                QRcodeInfos.Clear();
                Ui.Call(form, "btnLoad_Click", form, EventArgs.Empty);
                Assert.True(Ui.Pump(() => Ui.Boxes.Count > 0));
                Assert.Equal("Keine Daten sind vorhanden!", Ui.Boxes[0]);
            });
        }
    }
}
