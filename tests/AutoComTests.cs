/*
 * Checks the automatic COM port choice that the main window's timer makes from the device list
 * file named by SETUPAPI_DEVICES. One device with the matching id is selected and becomes
 * Form1.com. None leaves the port list empty. Two bring a warning whose Yes answer switches the
 * automatic port off.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ObleNia.Tests
{
    /// <summary>
    /// The automatic COM port through the main window's timer, with the SetupAPI stand-in
    /// (stubs/bin on LD_LIBRARY_PATH) reading the devices that the test writes.
    /// </summary>
    public class AutoComTests
    {
        /// <summary>
        /// Description and hardware id of the matching device; a test puts the port name and a
        /// semicolon in front to make one list line.
        /// </summary>
        const string Ftdi = "USB Serial Port;FTDIBUS\\COMPORT&VID_0403&PID_6015";

        /// <summary>
        /// Ui.Start resets the settings, so SET_COM_AUTO is turned on after it, and the list is
        /// written before the window opens.
        /// </summary>
        static Form1 OpenWithDevices(params string[] devices)
        {
            Ui.Start();
            string list = Path.Combine(Ui.WorkFolder(), "devices.txt");
            File.WriteAllLines(list, devices);
            Environment.SetEnvironmentVariable("SETUPAPI_DEVICES", list);
            Properties.Settings.Default.SET_COM_AUTO = true;
            return Ui.Open();
        }

        [Theory]
        [InlineData("/dev/ttyUSB7", "/dev/ttyUSB7")]
        [InlineData("", null)]
        public void TheOneMatchingDeviceIsChosenAndNoneEmptiesTheList(string ftdiPort, string chosen)
        {
            // An empty ftdiPort adds an empty line, so only the serial port without the matching
            // id remains.
            using (Form1 form = OpenWithDevices("/dev/ttyS0;Communications Port;ACPI\\PNP0501", ftdiPort == "" ? "" : ftdiPort + ";" + Ftdi))
            {
                ComboBox ports = Ui.Get<ComboBox>(form, "comboBoxPort");
                Assert.True(Ui.Pump(() => (string)ports.SelectedItem == chosen && ports.Items.Count == (chosen == null ? 0 : 1)));
                if (chosen != null) Assert.Equal(chosen, Form1.com);
                Assert.Empty(Ui.Boxes);
            }
        }

        [Fact]
        public void TwoMatchingDevicesWarnAndAskToSwitchTheAutomaticPortOff()
        {
            using (Form1 form = OpenWithDevices("/dev/ttyUSB7;" + Ftdi, "/dev/ttyUSB8;" + Ftdi))
            {
                Ui.Answer = DialogResult.Yes;
                Assert.True(Ui.Pump(() => !form.chB_1Port.Checked));
                Assert.StartsWith("Es gibt mehr als 1 COM-Port am Gerät!", Ui.Boxes[0]);
                Assert.Empty(Ui.Get<ComboBox>(form, "comboBoxPort").Items);
                Assert.False(Properties.Settings.Default.SET_COM_AUTO);
            }
        }
    }
}
