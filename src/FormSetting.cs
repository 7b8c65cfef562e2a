/*
 * Shows the saved loader options and the main form's redundancy state as check boxes, and writes
 * them back when OK is pressed. The constructor copies Properties.Settings.Default values into the
 * boxes. The redundancy box is the exception: it mirrors f1.groupBoxConfigDuble.Enabled.
 * btnOk_Click saves the settings, copies the component choices onto f1's matching check boxes,
 * sets the Enabled state of f1's group boxes, then closes the dialog.
 */
using System;
using System.Windows.Forms;

namespace ObleNia
{
    public partial class FormSetting : Form
    {
        /// <summary>
        /// Main form passed to the constructor. It is dereferenced there and again on OK, so it
        /// must not be null.
        /// </summary>
        private Form1 f1 = null;

        public FormSetting(Form1 f1)
        {
            InitializeComponent();
            this.f1 = f1;
            chB_HMI_Pic32.Checked = ObleNia.Properties.Settings.Default.HMI_CHECKED;
            chB_Basis_Pic18.Checked = ObleNia.Properties.Settings.Default.BASIS_CHECKED;
            chB_USB_Host.Checked = ObleNia.Properties.Settings.Default.USB_HOST_CHECKED;
            chB_ExtFlash.Checked = ObleNia.Properties.Settings.Default.IMAGES_CHECKED;    //flash memory image
            chB_DeviceConfig.Checked = ObleNia.Properties.Settings.Default.CONFIG_CHECKED;  //ext(eeprom) config
            chB_ReloadHMI.Checked = ObleNia.Properties.Settings.Default.RELOAD_HMI_HEX;
            // This option is not stored in the settings. It only reflects, and later sets, the
            // live Enabled state of the main form's group box.
            chBEnableRedundancySetting.Checked = f1.groupBoxConfigDuble.Enabled;

            chBStartWithScanner.Checked = Properties.Settings.Default.START_WITH_SCANNER;
            chB_1Port.Checked = Properties.Settings.Default.SET_COM_AUTO;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.HMI_CHECKED = chB_HMI_Pic32.Checked;
            Properties.Settings.Default.BASIS_CHECKED = chB_Basis_Pic18.Checked;
            Properties.Settings.Default.USB_HOST_CHECKED = chB_USB_Host.Checked;
            Properties.Settings.Default.IMAGES_CHECKED = chB_ExtFlash.Checked;          //flash memory image
            Properties.Settings.Default.CONFIG_CHECKED = chB_DeviceConfig.Checked;      //ext(eeprom) config
            Properties.Settings.Default.RELOAD_HMI_HEX = chB_ReloadHMI.Checked;

            Properties.Settings.Default.START_WITH_SCANNER = chBStartWithScanner.Checked;
            // Chained assignment: the main form's COM-port check box is set first, then the same
            // value is stored in SET_COM_AUTO.
            Properties.Settings.Default.SET_COM_AUTO = f1.chB_1Port.Checked = chB_1Port.Checked;

            // Save is called once, after every setting has been assigned, so all of them are
            // written together.
            Properties.Settings.Default.Save();
            
            f1.chB_HMI_Pic32.Checked = chB_HMI_Pic32.Checked;
            f1.chB_Basis_Pic18.Checked = chB_Basis_Pic18.Checked;
            f1.chB_USB_Host.Checked = chB_USB_Host.Checked;
            f1.chB_ExtFlash.Checked = chB_ExtFlash.Checked;          //flash memory image
            f1.chB_DeviceConfig.Checked = chB_DeviceConfig.Checked;  //ext(eeprom) config
            
            f1.groupBoxConfigDuble.Enabled = chBEnableRedundancySetting.Checked;
            // Disabled on every OK, whatever the check boxes say.
            f1.groupBoxBasisBtlVers.Enabled = false;

            Close();
            base.Dispose();
        }
    }
}
