/*
 * Checks the main window with no device: the F12 settings dialog, the scanner and manual layouts,
 * the Basis bootloader version's choice of Images.EXT_FLASH_DATA_SIZE, and the question asked when
 * the device list can't be read.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ObleNia.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void F12OpensTheSettingsWhoseOkSavesAndMirrorsTheChoices()
        {
            Ui.Start();
            Ui.WorkFolder();
            using (Form1 form = Ui.Open())
            {
                bool seen = false;
                // OnKeyDown returns only after the dialog closes, so this timer, ticking within
                // the dialog's message loop, sets the boxes and clicks OK; it is stopped once the
                // call returns.
                var answer = new Timer { Interval = 50 };
                answer.Tick += (s, e) =>
                {
                    FormSetting dialog = Application.OpenForms.OfType<FormSetting>().FirstOrDefault();
                    // Ticks before the dialog is shown do nothing.
                    if (dialog == null) return;
                    seen = true;
                    foreach (string box in new[] { "chB_ExtFlash", "chBEnableRedundancySetting", "chBStartWithScanner" })
                        ((CheckBox)Ui.Field(dialog, box)).Checked = true;
                    ((Button)Ui.Field(dialog, "btnOk")).PerformClick();
                };
                answer.Start();
                Assert.True(form.KeyPreview);
                Ui.Call(form, "OnKeyDown", new KeyEventArgs(Keys.F12));
                answer.Stop();

                Assert.True(seen);
                // After OK, both the saved settings and the main window's own controls reflect the
                // boxes checked in the dialog.
                Assert.True(Properties.Settings.Default.IMAGES_CHECKED);
                Assert.True(Properties.Settings.Default.START_WITH_SCANNER);
                Assert.True(form.chB_ExtFlash.Checked);
                Assert.True(form.groupBoxConfigDuble.Enabled);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ScannerModeShowsTheScanFieldAndManualModeTheChoice(bool scanner)
        {
            Ui.Start();
            Ui.WorkFolder();
            Properties.Settings.Default.START_WITH_SCANNER = scanner;
            using (Form1 form = Ui.Open())
            {
                // The timer's tick handler is called directly so the layout is applied without
                // waiting for it.
                Ui.Call(form, "timerSelectScannTxtBox_Tick", form, EventArgs.Empty);
                Assert.Equal(scanner, Ui.Get<TextBox>(form, "txtScan").Visible);
                Assert.Equal(!scanner, form.comboBoxDeviceType.Enabled);
                Assert.Equal(!scanner, form.comboBoxSW_Vers.Enabled);
            }
        }

        [Fact]
        public void TheBasisBootloaderVersionSetsTheChunkSizeAsTheStartDoes()
        {
            Ui.Start();
            Ui.WorkFolder();
            using (Form1 form = Ui.Open())
            {
                // 32 KiB at start matches version 1.1; choosing 1.0 drops it to 4 KiB and 1.1
                // restores it.
                Assert.Equal(32 * 1024, Images.EXT_FLASH_DATA_SIZE);
                Ui.Get<RadioButton>(form, "rB_BasisVers1_0").Checked = true;
                Assert.Equal(4 * 1024, Images.EXT_FLASH_DATA_SIZE);
                Ui.Get<RadioButton>(form, "rB_BasisVers1_1").Checked = true;
                Assert.Equal(32 * 1024, Images.EXT_FLASH_DATA_SIZE);
            }
        }

        [Fact]
        public void UnreadableDeviceListAsksToSwitchTheAutomaticPortOff()
        {
            Ui.Start();
            Ui.WorkFolder();
            // Removing the variable makes the device list unreadable; Answer Yes accepts the
            // question, which unchecks chB_1Port and clears SET_COM_AUTO without setting
            // ExceptionEvent.
            Environment.SetEnvironmentVariable("SETUPAPI_DEVICES", null);
            Properties.Settings.Default.SET_COM_AUTO = true;
            Ui.Answer = DialogResult.Yes;
            using (Form1 form = Ui.Open())
            {
                Assert.True(Ui.Pump(() => !form.chB_1Port.Checked));
                Assert.Contains(Ui.Boxes, b => b.StartsWith("Wollen Sie die automatische COM-Port"));
                Assert.False(Properties.Settings.Default.SET_COM_AUTO);
                Assert.False(Win32DeviceMgmt.ExceptionEvent);
            }
        }
    }
}
