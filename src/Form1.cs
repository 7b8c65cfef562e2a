/*
 * Loads firmware, image, config and scanned label data and sends them over a serial port to a
 * device's HMI and Basis controllers. Source files come from version folders under the current
 * directory. They are chosen either by the device and version combo boxes or, in scanner mode, by
 * matching a scanned material number against DeviceAssignmentLoader.DeviceAssignmentList. Connect
 * opens the port and puts the device into its bootloader. Program Device then fills
 * comHandler.transmitQueue with the whole command sequence and releases it by setting flags on
 * comHandler. A 500 ms timer keeps the scan box focused and picks the COM port automatically, and
 * ProgrammInit keeps combo-box handlers from reloading sources before the form is shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.IO;

namespace ObleNia
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Compared with the scanned serial number; a match makes the scan write EMPTY_QR_CODE
        /// instead of the label data.
        /// </summary>
        private const string DUMMY_SERIAL_NUMBER = "---------"; // Dummy Seriennummer

        #region Eigene Variablen
        /// <summary>
        /// Recreated on every F12 press and shown modally.
        /// </summary>
        private FormSetting set;

        /// <summary>
        /// Port name that btnConnect_Click opens. It is static and written by SetComPort and
        /// comboBoxPort_SelectedIndexChanged.
        /// </summary>
        public static string com;
        /// <summary>
        /// Filled with 0xFF in the constructor and written instead of label data when the dummy
        /// serial number is scanned.
        /// </summary>
        private byte[] EMPTY_QR_CODE = new byte[ConfigFileHandler.SCANN_DATA_LENGHT];
        /// <summary>
        /// Set by txtScan_KeyDown for a dummy serial number. ProgrammDevice then writes
        /// EMPTY_QR_CODE into the Basis EEPROM at address 0 and clears the flag again.
        /// </summary>
        private bool DeletQRCodeInfosFlag = false;
        /// <summary>
        /// Stays true until Form1_Shown finishes, so the device-type and version handlers skip
        /// loading sources while the constructor sets initial selections.
        /// </summary>
        private bool ProgrammInit = true;
        /// <summary>
        /// Owns the serial port, the transmit queue and the flags that start transmission. It must
        /// exist before any radio button is changed, because radioButtonUSB_CheckedChanged calls
        /// it.
        /// </summary>
        private ConnectionHandler comHandler;
        /// <summary>
        /// Label data built from one scan. ProgrammDevice consumes it and resets it to null, so a
        /// later run without a new scan falls back to ScannerEventHandler.DummyScannData.
        /// </summary>
        private ConfigData ScannData;
        private byte[] ScannDataArr = new byte[ConfigFileHandler.SCANN_DATA_LENGHT];

        
        /// <summary>
        /// Created in Form1_Shown with the log text box; the assignment list itself is read through
        /// the static DeviceAssignmentLoader.DeviceAssignmentList.
        /// </summary>
        private DeviceAssignmentLoader dal;
        /// <summary>
        /// The source set that the next connect or program run uses. In manual mode it is rebuilt
        /// from the combo boxes; in scanner mode it is looked up by material number and stays null
        /// when no entry matches.
        /// </summary>
        private DeviceAssignment CurrentSourceFolder = null;
        #endregion

        #region Eigene Funktionen
        /// <summary>
        /// Builds the controls, then applies the saved settings. Every Checked or SelectedIndex
        /// assignment here also runs its event handler.
        /// </summary>
        public Form1()
        {
            
            
            // Creates the controls and wires the event handlers, so it must run before any setting
            // is applied.
            InitializeComponent();

            // The array starts zeroed, so every byte is set to 0xFF to build the empty label
            // pattern.
            for (int i = 0; i < EMPTY_QR_CODE.Length; i++)
            {
                EMPTY_QR_CODE[i] = 0xFF;
            }

            // Werte aus den App.config laden
            rB_BasisVers1_0.Checked = ObleNia.Properties.Settings.Default.BASIS_BTL_VERS_1_0;
            // The two radio buttons are a pair. Setting the second explicitly keeps them
            // consistent when the saved value is false.
            rB_BasisVers1_1.Checked = !rB_BasisVers1_0.Checked;
            // Chunk size for HMI flash and image packets: 4096 bytes for bootloader 1.0, otherwise
            // 32768. rB_BasisVers1_0_CheckedChanged keeps it up to date afterwards.
            Images.EXT_FLASH_DATA_SIZE = ObleNia.Properties.Settings.Default.BASIS_BTL_VERS_1_0 ? 4 * 1024 : 32 * 1024;

            // Created before the radio buttons are set below, since radioButtonUSB_CheckedChanged
            // uses comHandler.
            comHandler = new ConnectionHandler(txtDisplay, toolStripStatusLabel1, toolStripProgressBar1, toolStripStatusLabel2,
                 btnConnect, radioButtonUSB, radioButtonRS232, btnLoad, comboBoxDeviceType, comboBoxSW_Vers, txtScan);

            // The USB-Host path and its checkbox are hidden, and none of the code here turns them
            // back on.
            lblPic33Source.Visible = txtPic32_USB_Qwelldatei.Visible = chB_USB_Host.Visible = false;

            // Fills the port list; selecting an entry runs comboBoxPort_SelectedIndexChanged,
            // which sets com and saves it.
            SetComPort();

            // ProgrammInit is still true, so the handler only stores DEV_ID and sets the
            // controller types; no sources are loaded yet.
            comboBoxDeviceType.SelectedIndex = 1; // zu Beginn mit ULTIMATE starten...

            // Any other saved value leaves the designer default, RS232 checked.
            if (ObleNia.Properties.Settings.Default.USB_RS232 == "USB")
            {
                radioButtonRS232.Checked = false;
                radioButtonUSB.Checked = true;
            }
            else if (ObleNia.Properties.Settings.Default.USB_RS232 == "RS232")
            {
                radioButtonUSB.Checked = false;
                radioButtonRS232.Checked = true;
            }


            // These checkboxes only mirror the settings. ProgrammDevice and btnConnect_Click read
            // the Settings values directly, not these controls.
            chB_HMI_Pic32.Checked = ObleNia.Properties.Settings.Default.HMI_CHECKED;
            chB_Basis_Pic18.Checked = ObleNia.Properties.Settings.Default.BASIS_CHECKED;
            chB_USB_Host.Checked = ObleNia.Properties.Settings.Default.USB_HOST_CHECKED;
            chB_ExtFlash.Checked = ObleNia.Properties.Settings.Default.IMAGES_CHECKED;
            chB_DeviceConfig.Checked = ObleNia.Properties.Settings.Default.CONFIG_CHECKED;


            this.WindowState = FormWindowState.Maximized;
        }
        #endregion
        /// <summary>
        /// Runs once the form is visible. It fills the version list and, outside scanner mode,
        /// loads the HMI sources for the chosen device and version. After that it clears
        /// ProgrammInit so later selection changes reload sources.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            this.UseWaitCursor = true;
            // Taken from the setting that comboBoxDeviceType_SelectedIndexChanged wrote during
            // construction.
            int deviceType = ObleNia.Properties.Settings.Default.DEV_ID; // lese Device ID

            string updateserverPath = System.IO.Directory.GetCurrentDirectory();
            // Must run before the folder below is built, because comboBoxSW_Vers.Text names the
            // version folder.
            SourceLoader.LoadVersionsFolder(comboBoxSW_Vers, updateserverPath);
            dal = new DeviceAssignmentLoader(txtDisplay);
            if (!ObleNia.Properties.Settings.Default.START_WITH_SCANNER)
            {
                string device = this.comboBoxDeviceType.Text;
                // "MR_EXPERT" maps to DEVICES_ID.MR_EXP; any other device text maps to
                // DEVICES_ID.MR_ULT. The "0" argument is passed unchanged here and in each other
                // place this is built.
                DeviceAssignment folder = new DeviceAssignment(device, "0", comboBoxSW_Vers.Text, device == "MR_EXPERT" ? (int)DEVICES_ID.MR_EXP : (int)DEVICES_ID.MR_ULT);
                // Only the HMI-oriented load runs at startup; the full LoadSourceFromFolder runs
                // on connect or on a device or version change.
                SourceLoader.LoadSourceFromFolder_OnlyHMI(System.IO.Directory.GetCurrentDirectory(),
                    comboBoxSW_Vers.Text,
                    deviceType,
                    txtDisplay,
                    txtPic32_HMI_Qwelldatei,
                        txtPic32_USB_Qwelldatei,
                        txtImagesSource,
                        txtConfigQuellDatei,
                        txtPic18Qwelldatei, folder.Source.HMI,
                        folder.Source.Basis,
                        folder.Source.Images,
                        folder.Source.Config);
                // Kept so btnConnect_Click can reuse it rather than build a new one.
                CurrentSourceFolder = folder;
            }
            this.UseWaitCursor = false;

            // Cleared only after the initial load, so the combo handlers did not trigger duplicate
            // loads during startup.
            ProgrammInit = false;
            // Enabling automatic port selection here hands port choice to findeComPortListChanges
            // on the next timer tick.
            chB_1Port.Checked = ObleNia.Properties.Settings.Default.SET_COM_AUTO;
            txtScan.Select();
        }

        /// <summary>
        /// Toggles the connection. When closed it reloads or looks up the sources, checks that HMI
        /// data exists, opens the port at 115200 baud and puts the device into its bootloader. When
        /// open it sends JumpToApp to the HMI and disconnects. The button text and the transport
        /// radio buttons follow comHandler.opened at the end.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {         
            if (!comHandler.opened)
            {
                // Cleared when no source set or no HMI hex data is available; the port is then not
                // opened.
                bool loadingCompleted = true;
                #region Hier werden die QuellFiles eingelesen...
                // Reloading from disk on every connect is optional. Without RELOAD_HMI_HEX the
                // sources loaded earlier are used as they are.
                if (ObleNia.Properties.Settings.Default.RELOAD_HMI_HEX)
                {
                    
                        txtDisplay.Text = "";
					
                        this.UseWaitCursor = true;

                        int deviceType = ObleNia.Properties.Settings.Default.DEV_ID; // lese Device ID
                        string updateserverPath = System.IO.Directory.GetCurrentDirectory();
                        if (!ObleNia.Properties.Settings.Default.START_WITH_SCANNER)
                        {
                            // Reuses the folder built at startup or on the last combo change, and
                            // builds one only when none exists yet.
                            if (CurrentSourceFolder == null)
                            {
                                string device = this.comboBoxDeviceType.Text;
                                CurrentSourceFolder = new DeviceAssignment(device, "0", comboBoxSW_Vers.Text, device == "MR_EXPERT" ? (int)DEVICES_ID.MR_EXP : (int)DEVICES_ID.MR_ULT);
                            }
                            // Passes the five *_CHECKED settings, so the load covers the parts
                            // chosen for programming.
                            SourceLoader.LoadSourceFromFolder(updateserverPath,
                                comboBoxSW_Vers.Text,
                                deviceType,
                                txtDisplay,
                                txtPic32_HMI_Qwelldatei,
                                    txtPic32_USB_Qwelldatei,
                                    txtImagesSource,
                                    txtConfigQuellDatei,
                                    txtPic18Qwelldatei,
                                    CurrentSourceFolder.Source.HMI,
                                    CurrentSourceFolder.Source.Basis,
                                    CurrentSourceFolder.Source.Images,
                                    CurrentSourceFolder.Source.Config,
                                    ObleNia.Properties.Settings.Default.HMI_CHECKED,
                                    ObleNia.Properties.Settings.Default.BASIS_CHECKED,
                                    ObleNia.Properties.Settings.Default.USB_HOST_CHECKED,
                                    ObleNia.Properties.Settings.Default.IMAGES_CHECKED,
                                    ObleNia.Properties.Settings.Default.CONFIG_CHECKED);
                        }
                        
                        this.UseWaitCursor = false;
                }
                #endregion
                #region SCANNER PRÜFUNG
                if (ObleNia.Properties.Settings.Default.START_WITH_SCANNER)
                {

                    // Cleared first so a failed lookup leaves no sources from an earlier scan. The
                    // error check below then stops the connect.
                    CurrentSourceFolder = null;
                    ClearSourcePaths();

                    
                    // The first entry whose MatNr equals the scanned material number wins; later
                    // duplicates are ignored.
                    if(DeviceAssignmentLoader.DeviceAssignmentList != null)
                        foreach(DeviceAssignment source in DeviceAssignmentLoader.DeviceAssignmentList)
                            if(QRcodeInfos.MatNr == source.MatNr)
                            {
                                CurrentSourceFolder = source;
                                SetSourcePaths(CurrentSourceFolder);
                                if (comboBoxSW_Vers.Items.Count > 0)
                                {
                                    // Selects the version named by the assignment, or the last
                                    // list entry when that name is missing. In scanner mode the
                                    // version handler only saves the choice and loads nothing.
                                    int index = comboBoxSW_Vers.Items.IndexOf(CurrentSourceFolder.Source.Name);
                                    if (index != -1)
                                        comboBoxSW_Vers.SelectedIndex = index;
                                    else
                                        comboBoxSW_Vers.SelectedIndex = comboBoxSW_Vers.Items.Count - 1;
                                }
                                break;
                            }
                }
                #endregion
                #region Verbindung prüfen

                // Only HMI hex data is required for connecting; Basis, image and config data are
                // checked in ProgrammDevice.
                if (CurrentSourceFolder == null || CurrentSourceFolder.Source.HMI.hexData == null)
                {
                    loadingCompleted = false;
                    MessageBox.Show("Error: Nicht alle Quelldateien sind korrekt geladen!");
                }

                if (loadingCompleted)
                {
                    int baud = 115200;
                    // Uses the static port name set by SetComPort, the port combo box or the
                    // automatic port detection.
                    comHandler.connectToPort(com, baud);
                }
                if (comHandler.opened)
                {
                    // Over USB the ASCII command "BOOT" plus CR LF is sent five times, 5 ms apart.
                    // Over RS232 a break state is raised instead, and ProgrammDevice clears it
                    // before transmitting.
                    if (radioButtonUSB.Checked)
                    {
                        byte[] cmd = new byte[]
                            {
                                (byte)'B',(byte)'O',(byte)'O',(byte)'T',0x0d,0x0a
                            };
                        for (int i = 0; i < 5; i++)
                        {
                            comHandler.serialport.Transmit(cmd);
                            Thread.Sleep(5);
                        }
                    }
                    else   // für RS232 
                    {                                       
                        comHandler.BreakStateHandler(true);
                    }
                    // Programming is possible only after the port opened; a failed open leaves the
                    // Load button unchanged.
                    btnLoad.Enabled = true;
                }
                #endregion
            }
            else
            {
                // The HMI is told to start its application before the port closes.
                byte[] data = comHandler.CreateDataPacket(PCB_ID.MR_HMI, null, null, null, ConnectionHandler.Command.JumpToApp);
                comHandler.serialport.Transmit(data);
                comHandler.Disconnect();
            }

            // Runs for both branches, so a failed open shows "Connect" again and keeps the
            // transport choice enabled.
            btnConnect.Text = comHandler.opened ? "Disconnect" : "Connect";
            radioButtonUSB.Enabled = radioButtonRS232.Enabled = !comHandler.opened;
        }

        /// <summary>
        /// F12 opens the settings dialog.
        /// </summary>
        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            // The dialog gets this form as its owner argument and runs modally.
            if (e.KeyCode == Keys.F12)
            {
                set = new FormSetting(this);
                set.ShowDialog();
            }
        }

        /// <summary>
        /// Stores the chosen port name both in the static field used for connecting and in the
        /// saved settings.
        /// </summary>
        private void comboBoxPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            com = comboBoxPort.SelectedItem.ToString();
            ObleNia.Properties.Settings.Default.COM = com;
            ObleNia.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Closes the serial connection before the form goes away.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            comHandler.Disconnect();
        }

        /// <summary>
        /// Wired only to the USB button. As the two buttons form a pair, it also runs when RS232
        /// becomes checked, so it records either choice.
        /// </summary>
        private void radioButtonUSB_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonRS232.Checked)
            {
                // Switching to RS232 first drops any break state left on the line.
                comHandler.BreakStateHandler(false);
                ObleNia.Properties.Settings.Default.USB_RS232 = "RS232";
            }
            else
            {
                ObleNia.Properties.Settings.Default.USB_RS232 = "USB";
            }
            ObleNia.Properties.Settings.Default.Save();
         }

        /// <summary>
        /// Turns the combo index into a device ID and saves it, then sets the Basis controller type
        /// for both Microcontroller and BootloaderInformations. After startup, outside scanner
        /// mode, it also reloads all sources for the new device.
        /// </summary>
        private void comboBoxDeviceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UseWaitCursor = true;

            ObleNia.Properties.Settings.Default.DEV_ID = comboBoxDeviceType.SelectedIndex + (int)DEVICES_ID.MR_EXP; // selected = 0: MR_EXPERT --> Device ID = 7; selected = 1: SELVENIA -->; Device ID = 8
            ObleNia.Properties.Settings.Default.Save();

            int deviceType = ObleNia.Properties.Settings.Default.DEV_ID; // lese Device ID
            // Both known device IDs select 18F47K42; any other ID falls back to 18F45K22.
            switch (deviceType)
            {
                case (int)DEVICES_ID.MR_EXP:
                case (int)DEVICES_ID.MR_ULT: Microcontroller.SetDevice("18F47K42"); break;
                default: Microcontroller.SetDevice("18F45K22"); break;
            }

            switch (deviceType)
            {
                case (int)DEVICES_ID.MR_EXP:
                case (int)DEVICES_ID.MR_ULT: BootloaderInformations.Set("18F47K42"); break;
                default: BootloaderInformations.Set("18F45K22"); break;
            }

            // During construction ProgrammInit is true, so only the ID and controller types are
            // set.
            if (!ProgrammInit)
            {
                string device = this.comboBoxDeviceType.Text;

                if (!ObleNia.Properties.Settings.Default.START_WITH_SCANNER)
                {
                    CurrentSourceFolder = new DeviceAssignment(device, "0", comboBoxSW_Vers.Text, device == "MR_EXPERT" ? (int)DEVICES_ID.MR_EXP : (int)DEVICES_ID.MR_ULT);
                    SourceLoader.LoadSourceFromFolder(System.IO.Directory.GetCurrentDirectory(),
                        comboBoxSW_Vers.Text,
                        deviceType,
                        txtDisplay,
                        txtPic32_HMI_Qwelldatei,
                        txtPic32_USB_Qwelldatei,
                        txtImagesSource,
                        txtConfigQuellDatei,
                        txtPic18Qwelldatei,
                        CurrentSourceFolder.Source.HMI,
                        CurrentSourceFolder.Source.Basis,
                        CurrentSourceFolder.Source.Images,
                        CurrentSourceFolder.Source.Config);
                }
            }
            this.UseWaitCursor = false;
        }

        /// <summary>
        /// In scanner mode the source set is looked up again from the scanned material number; then
        /// ProgrammDevice queues the programming run, which itself reports a null source set.
        /// </summary>
        private void btnLoad_Click(object sender, EventArgs e)
        {
            if (ObleNia.Properties.Settings.Default.START_WITH_SCANNER)
            {
                CurrentSourceFolder = null;
                ClearSourcePaths();

                // Same first-match lookup as in btnConnect_Click, but the version combo box is
                // left unchanged.
                if (DeviceAssignmentLoader.DeviceAssignmentList != null)
                    foreach (DeviceAssignment source in DeviceAssignmentLoader.DeviceAssignmentList)
                        if (QRcodeInfos.MatNr == source.MatNr)
                        {
                            CurrentSourceFolder = source;
                            SetSourcePaths(CurrentSourceFolder);
                            break;
                        }
            }
            ProgrammDevice(CurrentSourceFolder);
        }

        private void toolStripProgressBar1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the port list by hand; the button is enabled only while automatic port
        /// selection is off.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            refreshComPortList();
        }

        /// <summary>
        /// Saves the chosen version and, after startup outside scanner mode, reloads all sources
        /// from the matching folder.
        /// </summary>
        private void comboBoxSW_Vers_SelectedIndexChanged(object sender, EventArgs e)
        {
            groupBox2.Focus();

            ObleNia.Properties.Settings.Default.SW_VERSION = comboBoxSW_Vers.Text;
            ObleNia.Properties.Settings.Default.Save();

            int deviceType = ObleNia.Properties.Settings.Default.DEV_ID; // lese Device ID

            if (!ProgrammInit)
            {
                if (!ObleNia.Properties.Settings.Default.START_WITH_SCANNER)
                {
                    string device = this.comboBoxDeviceType.Text;
                    CurrentSourceFolder = new DeviceAssignment(device, "0", comboBoxSW_Vers.Text, device == "MR_EXPERT" ? (int)DEVICES_ID.MR_EXP : (int)DEVICES_ID.MR_ULT);
                    SourceLoader.LoadSourceFromFolder(System.IO.Directory.GetCurrentDirectory(),
                        comboBoxSW_Vers.Text,
                        deviceType,
                        txtDisplay,
                        txtPic32_HMI_Qwelldatei,
                        txtPic32_USB_Qwelldatei,
                        txtImagesSource,
                        txtConfigQuellDatei,
                        txtPic18Qwelldatei,
                        CurrentSourceFolder.Source.HMI,
                        CurrentSourceFolder.Source.Basis,
                        CurrentSourceFolder.Source.Images,
                        CurrentSourceFolder.Source.Config);
                }
            }
        }

        /// <summary>
        /// Handles Enter in the scan box in scanner mode. A valid scan enables Connect and clicks
        /// it, builds label data from the QR fields and, when Load is enabled, starts programming.
        /// Connect is disabled again at the end.
        /// </summary>
        private void txtScan_KeyDown(object sender, KeyEventArgs e)
        {
            if (ObleNia.Properties.Settings.Default.START_WITH_SCANNER)
            {
                if (e.KeyCode == Keys.Return)
                {
                    // Disabled while the scan is processed. It is re-enabled here only when the
                    // scan or the connect fails; after a started load it stays disabled.
                    txtScan.Enabled = false;

                    // The trimmed text is parsed; LoadSuccessful reports whether the QR fields
                    // could be read.
                    ScannerEventHandler sc = new ScannerEventHandler(txtScan.Text.Trim(), comboBoxDeviceType);

                    if (sc.LoadSuccessful)
                    {
                        // Verbindung aufbauen
                        btnConnect.Enabled = true;
                        // PerformClick does nothing on a disabled button, which is why the button
                        // is enabled on the line above.
                        btnConnect.PerformClick();

                        // Konfigdaten laden
                        ScannData = new ConfigData();
                        // Each field is padded with NUL characters to its fixed length, so the
                        // fields sit at fixed offsets in the concatenated block. For example, with
                        // a limit of 10, "12345" becomes "12345" plus five NULs. A value already
                        // at or over its limit is left unchanged.
                        string mat_nr = QRcodeInfos.MatNr;
                        while (mat_nr.Length < ScannerEventHandler.MAT_NR_MAX_LENGTH)
                        {
                            mat_nr += '\0';
                        }
                        string ser_nr = QRcodeInfos.SerialNr;
                        while (ser_nr.Length < ScannerEventHandler.SERIAL_NR_MAX_LENGTH)
                        {
                            ser_nr += '\0';
                        }
                        string prod_ord = QRcodeInfos.ProductionOrder;
                        while(prod_ord.Length < ScannerEventHandler.PRODUCT_ORDER_MAX_LENGTH)
                        {
                            prod_ord += '\0';
                        }
                        // Material number, then serial number, then production order.
                        string scann = mat_nr + ser_nr + prod_ord;
                        if (DUMMY_SERIAL_NUMBER == QRcodeInfos.SerialNr)
                            DeletQRCodeInfosFlag = true;
                        // The dummy serial number replaces the label data with the all-0xFF
                        // pattern.
                        byte[] scannArr = DeletQRCodeInfosFlag ? EMPTY_QR_CODE : Converter.StringToByteArray(scann);
                        // Stored before Load is clicked, because ProgrammDevice reads ScannData
                        // while queuing.
                        ScannData.Add(scannArr, ConfigFileHandler.SCANN_DATA_START_ADDRESS);

                        // Application laden
                        if (btnLoad.Enabled)
                            btnLoad.PerformClick();
                        else
                            txtScan.Enabled = true;

                        // Verbindung abbauen
                        btnConnect.Enabled = false;

                        // letzte Konfigdaten löschen
                        ScannData = null;
                        // Clears the flag even when ProgrammDevice did not get to the Basis part.
                        DeletQRCodeInfosFlag = false;
                    }
                    else
                        txtScan.Enabled = true;

                    // Cleared in both outcomes, so the next scan starts empty.
                    txtScan.Text = "";
                }
            }
        }

        /// <summary>
        /// ASCII only: characters outside ASCII become '?' through the encoder's default
        /// replacement.
        /// </summary>
        private byte[] StringToByteArray(string str)
        {
            ASCIIEncoding enc = new ASCIIEncoding();
            return enc.GetBytes(str);
        }

        /// <summary>
        /// Refills the port combo box from the names the system reports and selects an entry
        /// whenever at least one port exists.
        /// </summary>
        private void refreshComPortList()
        {
            bool comPortFound = false;
            int comPortIndex = 0;

            // Clearing removes the old selection; the text is reset as well so no stale port name
            // stays visible.
            comboBoxPort.Items.Clear();
            comboBoxPort.Text = "";

            string[] newPorts = System.IO.Ports.SerialPort.GetPortNames();
            foreach (string np in newPorts)
            {
                comboBoxPort.Items.Add(np);
                if (comboBoxPort.Text == np)
                {
                    comPortFound = true;
                    comPortIndex = comboBoxPort.Items.Count - 1;
                }
            }

            if (!comPortFound)
            {
                if (comboBoxPort.Items.Count > 0)
                {
                    comboBoxPort.SelectedIndex = 0;
                }
            }
            else
            {
                comboBoxPort.SelectedIndex = comPortIndex;
            }
        }
        /// <summary>
        /// Runs on every timer tick. It first handles a pending question after a failed device
        /// query. With automatic selection on, it then lists the COM devices whose ID contains both
        /// "VID_0403" and "PID_6015" and acts on their count. Zero matches clear the port list.
        /// More than one clears it and asks whether to turn automatic mode off. Exactly one becomes
        /// the selected port.
        /// </summary>
        private void findeComPortListChanges( )
        {
            // The timer is stopped while this runs, because message boxes pump messages and
            // further 500 ms ticks could otherwise start nested calls. Every exit path turns it
            // back on.
            timerSelectScannTxtBox.Enabled = false;
            // Set by a failed GetAllCOMPorts call on an earlier tick. If the user answers No, the
            // flag stays set and the question comes back on the next tick.
            if (Win32DeviceMgmt.ExceptionEvent)
            {
                DialogResult result = MessageBox.Show("Wollen Sie die automatische COM-Port Einstellung ausgeschalten?", "Automatische Einstellungen ausscalten", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if(result == DialogResult.Yes)
                {
                    // Turns the checkbox off and saves the setting in one statement.
                    chB_1Port.Checked = ObleNia.Properties.Settings.Default.SET_COM_AUTO = false;
                    ObleNia.Properties.Settings.Default.Save();
                    Win32DeviceMgmt.ExceptionEvent = false;
                }
                timerSelectScannTxtBox.Enabled = true;
            }
            if(chB_1Port.Checked)
            {
                try
                {
                    Win32DeviceMgmt.Devices = Win32DeviceMgmt.GetAllCOMPorts();
                }
                catch (Exception)
                {
                    // The next tick asks whether to switch the automatic COM port off.
                    Win32DeviceMgmt.ExceptionEvent = true;
                    timerSelectScannTxtBox.Enabled = true;
                    return;
                }
                // Grows one element per match, so its length equals the number of matching
                // devices.
                string[] ports = new string[] { };
                int j = 0;
                foreach (Win32DeviceMgmt.DeviceInfo device in Win32DeviceMgmt.Devices)
                {
                    if (device.ID.Contains("VID_0403") && device.ID.Contains("PID_6015"))
                    {
                        Array.Resize(ref ports, ports.Length + 1);
                        ports[j++] = device.name;
                    }
                }
                 
                if(ports.Length == 0)
                {
                    comboBoxPort.Items.Clear();
                    comboBoxPort.Text = "";
                    timerSelectScannTxtBox.Enabled = true;
                    return;
                }
                // An ambiguous match clears the selection, so no port is chosen until the cabling
                // is checked or automatic mode is switched off.
                if(ports.Length > 1)
                {
                    comboBoxPort.Items.Clear();
                    comboBoxPort.Text = "";
                    timerSelectScannTxtBox.Enabled = false;
                    MessageBox.Show("Es gibt mehr als 1 COM-Port am Gerät!" + Environment.NewLine + "Bitte, überprüfen Sie alle Kabelverbiendungen!");
                    
                    DialogResult result = MessageBox.Show("Wollen Sie die automatische COM-Port Einstellung ausgeschalten?", "Automatische Einstellungen ausscalten", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        chB_1Port.Checked = ObleNia.Properties.Settings.Default.SET_COM_AUTO = false;
                        ObleNia.Properties.Settings.Default.Save();
                    }
                    timerSelectScannTxtBox.Enabled = true;
                    return;
                }

                if(ports.Length == 1)
                {
                    // The list is replaced only when the found port differs from the current
                    // selection. Otherwise each tick would reset the list and rerun
                    // comboBoxPort_SelectedIndexChanged, which saves the settings.
                    if (comboBoxPort.SelectedItem == null ||
                        comboBoxPort.SelectedItem != null && ports[0] != comboBoxPort.SelectedItem.ToString())
                    {
                        comboBoxPort.Items.Clear();                        
                        comboBoxPort.Items.Add(ports[0]);
                        comboBoxPort.SelectedIndex = 0;
                    }
                }



            }
            timerSelectScannTxtBox.Enabled = true;
        }
        /*
         * 
         *    Prototyp write Basis Flash
         *      
         **/
         // Ulitimate
        public void WriteFlashMemory_MR_Basis(byte[] data)
        {
            // Number of whole flash blocks in the image. Bytes past the last whole block are not
            // queued.
            int blockCounter = data.Length / Microcontroller.WRITE_FLASH_BLOCKSIZE;
            int positionCounter = 0;
            // Largest number of blocks per packet, limited to 4 KiB of data; with a block size of
            // 64 that is 64 blocks.
            int maxBlockCount =  ( 4 * 1024 / Microcontroller.WRITE_FLASH_BLOCKSIZE);
            int requestBlockSize = 1;

            while (blockCounter > 0)
            {
                // Bootloader 1.0 gets one block per packet; otherwise blocks are grouped up to
                // maxBlockCount, with a smaller final group for the remainder.
                if(rB_BasisVers1_0.Checked)
                    requestBlockSize = 1;
                else
                    requestBlockSize = (blockCounter > maxBlockCount) ? maxBlockCount : blockCounter;
                byte[] writeData = new byte[Microcontroller.WRITE_FLASH_BLOCKSIZE * requestBlockSize];
                Array.Copy(data, positionCounter, writeData, 0, writeData.Length);

                // A chunk made only of 0xFF is skipped, matching flash that was just erased by the
                // preceding EreseFlash command.
                bool dataPackFlag = false;
                for (int i = 0; i < writeData.Length; i++)
                {
                    if (writeData[i] != 0xFF)
                    {
                        dataPackFlag = true;
                        break;
                    }
                }
                if (dataPackFlag)
                {
                    // Five header bytes: the byte address as three little-endian bytes, a zero
                    // byte, then the block count. For address 0x012340 the first four bytes are
                    // 0x40, 0x23, 0x01 and 0x00.
                    byte[] sendData = new byte[writeData.Length + 5];

                    sendData[0] = (byte)((positionCounter) & 0xFF);
                    sendData[1] = (byte)((positionCounter >> 8) & 0xFF);
                    sendData[2] = (byte)((positionCounter >> 16) & 0xFF);
                    sendData[3] = 0;
                    sendData[4] = (byte)(requestBlockSize & 0xFF);
                    Array.Copy(writeData, 0, sendData, 5, writeData.Length);

                    byte[] packet = comHandler.CreateDataPacket(PCB_ID.MR_BASIS, sendData, null, null, ConnectionHandler.Command.ProgramFlash);
                    comHandler.transmitQueue.Add(packet);
                }
                // Advances for skipped chunks too, so later packets keep their correct addresses.
                positionCounter += Microcontroller.WRITE_FLASH_BLOCKSIZE * requestBlockSize;
                blockCounter -= requestBlockSize;
            }            
        }
               
        /// <summary>
        /// Fills the port list from the system and selects the saved port, or the first one when it
        /// is missing. It returns true only when the saved port was found. Selecting runs
        /// comboBoxPort_SelectedIndexChanged, which saves the choice.
        /// </summary>
        private bool SetComPort()
        {
            bool comPortAvailable = false;
            
            string[] newPorts = System.IO.Ports.SerialPort.GetPortNames();
            foreach (string np in newPorts)
            {
                comboBoxPort.Items.Add(np);
            }
            if (comboBoxPort.Items.Count > 0)
            {
                int index = comboBoxPort.Items.IndexOf(Properties.Settings.Default.COM);
                if (index != -1)
                {
                    comboBoxPort.SelectedIndex = index;
                    comPortAvailable = true;
                }
                else
                {
                    comboBoxPort.SelectedIndex = 0;
                }
                // Reached only when the list is not empty, so SelectedItem is set here.
                com = comboBoxPort.SelectedItem.ToString();
            }
            return comPortAvailable;
        }
        /// <summary>
        /// Every 500 ms this keeps the scan box focused in scanner mode while no connection is
        /// open. It also syncs control states with the settings and runs the automatic port check.
        /// </summary>
        private void timerSelectScannTxtBox_Tick(object sender, EventArgs e)
        {
            if (ObleNia.Properties.Settings.Default.START_WITH_SCANNER)
                if (!(comHandler.opened) && !txtScan.Focused)
                    txtScan.Select();
            // Manual port choice and refresh are available only while automatic selection is off.
            comboBoxPort.Enabled = btnRefresh.Enabled = !chB_1Port.Checked;
            txtScan.Visible = label7.Visible = ObleNia.Properties.Settings.Default.START_WITH_SCANNER;
            // In scanner mode the device and version come from the scan, so both combo boxes are
            // locked.
            comboBoxDeviceType.Enabled = comboBoxSW_Vers.Enabled = !ObleNia.Properties.Settings.Default.START_WITH_SCANNER;
            findeComPortListChanges( );
        }

        /// <summary>
        /// Queues the whole programming run in a fixed order, then releases it in one step. The
        /// order is: a bootloader version query, HMI flash and CRC reads, external flash images,
        /// config and label EEPROM data, Basis flash, and a final HMI JumpToApp. Nothing is queued
        /// unless the port is open, HMI hex data exists and the redundancy area is free; otherwise
        /// each failed condition is reported and an open connection is closed.
        /// </summary>
        private void ProgrammDevice(DeviceAssignment SourceData)
        {
            if(SourceData == null)
            {
                MessageBox.Show("Keine Daten sind vorhanden!");
                return;
            }
            // The redundancy check uses begin and end both shifted by the offset, so it tests the
            // target range of the copy. With the defaults 0x000..0x0FF and offset 0x100 that is
            // 0x100..0x1FF. It applies when the config is written (config or images chosen); a
            // taken area stops the run and is reported in the error branch below.
            bool configUpdateRequest = SourceData.Source.Config.RedundancyAreaIsFree(chB_DuplicateConfig.Checked && (ObleNia.Properties.Settings.Default.CONFIG_CHECKED || ObleNia.Properties.Settings.Default.IMAGES_CHECKED),
                                                                                    (int)numConfigBegin.Value + (int)numConfigOffset.Value, 
                                                                                    (int)numConfigEnd.Value + (int)numConfigOffset.Value);

            // Basis and image data are not checked here; only HMI hex data and the redundancy area
            // must be ready.
            if (comHandler.serialport != null && comHandler.opened && SourceData.Source.HMI.hexData != null && configUpdateRequest)
            {
                comHandler.LoadingError = false;
                txtDisplay.ForeColor = Color.Black;

                comHandler.transmitQueue = new List<byte[]>();   // Clear Transmit Queue
                //Disable Load Button
                btnLoad.Enabled = false;

                //Clear BUREAK state for RS232
                if (radioButtonRS232.Checked)
                {                    
                    comHandler.BreakStateHandler(false);
                }
                // Set before queuing and cleared only once the queue is complete, at the end of
                // this method.
                comHandler.transmitWait = true;

                #region device check, write firmware version info
                txtDisplay.Text = "";

				// In scanner mode the scanned device must equal the selected device type; on a
				// mismatch the run stops before any command is queued.
				if (ObleNia.Properties.Settings.Default.START_WITH_SCANNER)
				{
					if (QRcodeInfos.Device == comboBoxDeviceType.SelectedItem.ToString())
						txtDisplay.Text = "Device: " + QRcodeInfos.Device + Environment.NewLine;
					else
					{
						MessageBox.Show("Ladefehler!");
						return;
					}
				}
				else
				{
					txtDisplay.Text = "Device: " + comboBoxDeviceType.SelectedItem.ToString() + Environment.NewLine;
				}

                // The QR fields are printed in both modes.
                txtDisplay.Text += "Materialnummer: " + QRcodeInfos.MatNr + Environment.NewLine;
                txtDisplay.Text += "Serialnummer: " + QRcodeInfos.SerialNr + Environment.NewLine;
                txtDisplay.Text += "Fertigungsauftrag: " + QRcodeInfos.ProductionOrder + Environment.NewLine + Environment.NewLine;

                //abfrage von bootversions-informationen
                byte[] packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, null, null, null, ConnectionHandler.Command.ReadBootloaderVersion);
                comHandler.transmitQueue.Add(packet);

                #endregion

                #region HMI PIC32

                if (ObleNia.Properties.Settings.Default.HMI_CHECKED)
                {
                    // Flushing once the buffer holds more than size minus 96 bytes leaves room for
                    // one more record only if no hex record is longer than 96 bytes. For 32768 the
                    // flush point is above 32672; for 4096 it is above 4000.
                    int MaxStackSize = Images.EXT_FLASH_DATA_SIZE - 96;

                    packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, null, null, null, ConnectionHandler.Command.EreseFlash);
                    comHandler.transmitQueue.Add(packet);

                    // Gesamten Page-Speicher löschen
                    byte[] data = new byte[Images.EXT_FLASH_DATA_SIZE];
                    int position = 0;
                    // Records are packed back to back into one buffer. Each full buffer becomes
                    // one ProgramFlash packet, and the tail is sent after the loop.
                    foreach (byte[] flashData in SourceData.Source.HMI.hexData)
                    {
                        for (int i = 0; i < flashData.Length; i++)
                        {
                            data[position] = flashData[i];
                            position++;
                        }
                        if (position > MaxStackSize)
                        {
                            byte[] programData = new Byte[position];
                            Array.Copy(data, programData, position);
                            packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, programData, null, null, ConnectionHandler.Command.ProgramFlash);
                            comHandler.transmitQueue.Add(packet);
                            position = 0;
                        }
                    }
                    if (position > 0)
                    {
                        byte[] programData = new Byte[position];
                        Array.Copy(data, programData, position);
                        packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, programData, null, null, ConnectionHandler.Command.ProgramFlash);
                        comHandler.transmitQueue.Add(packet);
                        position = 0;
                    }
                                            

                    comHandler.hexCRC = new List<ushort>();
                    comHandler.flashCRC = new List<ushort>();
                    // Only memory regions 1 to 3 are CRC-checked. For each, the expected CRC is
                    // stored in hexCRC in the same order as the ReadCRC requests are queued.
                    for (int i = 0; i < SourceData.Source.HMI.flashMemory.Count; i++)
                        if ((i > 0) && (i < 4))
                        {
                            ushort tmpCRC = CrcHandler.CalcCRC(SourceData.Source.HMI.flashMemory[i]);
                            comHandler.hexCRC.Add(tmpCRC);
                            // Start address and size are each split into four little-endian bytes.
                            Address startAddress = new Address((byte)(SourceData.Source.HMI.Memory[i].VirtualStartAddress & 0xFF),
                                                               (byte)((SourceData.Source.HMI.Memory[i].VirtualStartAddress >> 8) & 0xFF),
                                                               (byte)((SourceData.Source.HMI.Memory[i].VirtualStartAddress >> 16) & 0xFF),
                                                               (byte)((SourceData.Source.HMI.Memory[i].VirtualStartAddress >> 24) & 0xFF));
                            NumberOfBytes numberOfBytes = new NumberOfBytes((byte)(SourceData.Source.HMI.Memory[i].Size & 0xFF),
                                                               (byte)((SourceData.Source.HMI.Memory[i].Size >> 8) & 0xFF),
                                                               (byte)((SourceData.Source.HMI.Memory[i].Size >> 16) & 0xFF),
                                                               (byte)((SourceData.Source.HMI.Memory[i].Size >> 24) & 0xFF));
                            packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, null, startAddress, numberOfBytes, ConnectionHandler.Command.ReadCRC);
                            comHandler.transmitQueue.Add(packet);
                        }
                    // The HMI CRC state is reset for this run: result OK and counter zero.
                    ConnectionHandler.Pic32_HMI_CRC_OK = true;
                    comHandler.CRC_Nr_HMI = 0;
                }
                #endregion
                #region ext Flash - Images
                // The image is sent in chunks of EXT_FLASH_DATA_SIZE bytes after an
                // EraseDeviceConfig command and a flash erase, and the run ends with
                // EndOfWriteExtFlash.
                if (ObleNia.Properties.Settings.Default.IMAGES_CHECKED)
                {
                    packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, null, null, null, ConnectionHandler.Command.EraseDeviceConfig);
                    comHandler.transmitQueue.Add(packet);

                    comHandler.crcMutch = true;
                    long position = 0;
                    long incrament = Images.EXT_FLASH_DATA_SIZE;
                    // Every chunk declares the full chunk size, including the last one.
                    NumberOfBytes dataBytes = new NumberOfBytes((byte)(incrament & 0xff), (byte)((incrament >> 8) & 0xFF), (byte)((incrament >> 16) & 0xFF), (byte)((incrament >> 24) & 0xFF));
                    byte[] ImageData = SourceData.Source.Images.Data;
                    byte[] eraseData = comHandler.CreateDataPacket(PCB_ID.MR_HMI, null, null, null, ConnectionHandler.Command.EraseExtFlash);
                    comHandler.transmitQueue.Add(eraseData);
                    // A 70000-byte image with 32768-byte chunks gives packets at 0, 32768 and
                    // 65536. The last one holds 4464 image bytes and 28304 zero bytes, since a new
                    // array starts zeroed. An empty image sends only the erase and end commands.
                    for (int i = 0; (i * incrament) < ImageData.Length; i++)
                    {
                        byte[] data = new byte[incrament];
                        for (int j = 0; j < incrament; j++)
                        {
                            if (position++ < ImageData.Length)
                            {
                                data[j] = ImageData[(int)((i * incrament) + j)];
                            }
                        }
                        Address dataAddress = new Address((byte)((i * incrament) & 0xFF), (byte)((((i * incrament)) >> 8) & 0xFF), (byte)((((i * incrament)) >> 16) & 0xFF), (byte)((((i * incrament)) >> 24) & 0xFF));
                        packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, data, dataAddress, dataBytes, ConnectionHandler.Command.WriteExtFlash);
                        comHandler.transmitQueue.Add(packet);
                    }
                    byte[] cmdEndOfWriteFlash = comHandler.CreateDataPacket(PCB_ID.MR_HMI, null, null, null, ConnectionHandler.Command.EndOfWriteExtFlash);
                    comHandler.transmitQueue.Add(cmdEndOfWriteFlash);
                }
                #endregion
                #region Config + Scann
                // Config data is written when either config or images are selected, the same
                // condition used for the redundancy check.
                if (ObleNia.Properties.Settings.Default.CONFIG_CHECKED || ObleNia.Properties.Settings.Default.IMAGES_CHECKED)
                {
                    for (int i = 0; i < SourceData.Source.Config.configData.EEPROM_Data.Count; i++)
                    {
                        Address startAdd = new Address((byte)(SourceData.Source.Config.configData.StartAddress[i] & 0xFF), (byte)((SourceData.Source.Config.configData.StartAddress[i] >> 8) & 0xFF), (byte)((SourceData.Source.Config.configData.StartAddress[i] >> 16) & 0xFF), (byte)((SourceData.Source.Config.configData.StartAddress[i] >> 24) & 0xFF));
                        NumberOfBytes bytesCount = new NumberOfBytes((byte)((SourceData.Source.Config.configData.EEPROM_Data[i].Length) & 0xFF), (byte)(((SourceData.Source.Config.configData.EEPROM_Data[i].Length) >> 8) & 0xFF), (byte)(((SourceData.Source.Config.configData.EEPROM_Data[i].Length) >> 16) & 0xFF), (byte)(((SourceData.Source.Config.configData.EEPROM_Data[i].Length) >> 24) & 0xFF));
                        packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, SourceData.Source.Config.configData.EEPROM_Data[i], startAdd, bytesCount, ConnectionHandler.Command.WriteExternEEPROM);
                        comHandler.transmitQueue.Add(packet);

                        // A block is also copied to its address plus the offset when it starts at
                        // or below the end value. Only the end value is compared here. With offset
                        // 0x100, a block at 0x20 is copied to 0x120.
                        if (chB_DuplicateConfig.Checked && SourceData.Source.Config.configData.StartAddress[i] <= (int)numConfigEnd.Value)
                        {
                            int offsetAddress = SourceData.Source.Config.configData.StartAddress[i] + (int)numConfigOffset.Value;
                            Address offsetStartAdd = new Address((byte)(offsetAddress & 0xFF), (byte)((offsetAddress >> 8) & 0xFF), (byte)((offsetAddress >> 16) & 0xFF), (byte)((offsetAddress >> 24) & 0xFF));
                            packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, SourceData.Source.Config.configData.EEPROM_Data[i], offsetStartAdd, bytesCount, ConnectionHandler.Command.WriteExternEEPROM);
                            comHandler.transmitQueue.Add(packet);
                        }
                    }
                }

               // Label data is always written. Without a scan, dummy data from ScannerEventHandler
               // is used.
               if(ScannData == null)
                    ScannData = ScannerEventHandler.DummyScannData();

                for (int i = 0; i < ScannData.EEPROM_Data.Count; i++)
                {
                    Address startAdd = new Address((byte)(ScannData.StartAddress[i] & 0xFF), (byte)((ScannData.StartAddress[i] >> 8) & 0xFF), (byte)((ScannData.StartAddress[i] >> 16) & 0xFF), (byte)((ScannData.StartAddress[i] >> 24) & 0xFF));
                    NumberOfBytes bytesCount = new NumberOfBytes((byte)((ScannData.EEPROM_Data[i].Length) & 0xFF), (byte)(((ScannData.EEPROM_Data[i].Length) >> 8) & 0xFF), (byte)(((ScannData.EEPROM_Data[i].Length) >> 16) & 0xFF), (byte)(((ScannData.EEPROM_Data[i].Length) >> 24) & 0xFF));
                    packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, ScannData.EEPROM_Data[i], startAdd, bytesCount, ConnectionHandler.Command.WriteExternEEPROM);
                    comHandler.transmitQueue.Add(packet);

                    // Label blocks follow the same duplicate rule as config blocks.
                    if (chB_DuplicateConfig.Checked && ScannData.StartAddress[i] <= (int)numConfigEnd.Value)
                    {
                        int offsetAddress = ScannData.StartAddress[i] + (int)numConfigOffset.Value;
                        Address offsetStartAdd = new Address((byte)(offsetAddress & 0xFF), (byte)((offsetAddress >> 8) & 0xFF), (byte)((offsetAddress >> 16) & 0xFF), (byte)((offsetAddress >> 24) & 0xFF));
                        packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, ScannData.EEPROM_Data[i], offsetStartAdd, bytesCount, ConnectionHandler.Command.WriteExternEEPROM);
                        comHandler.transmitQueue.Add(packet);
                    }
                }
                // Consumed here, so a repeated run without a new scan writes the dummy data.
                ScannData = null;

                #endregion
                #region Basis PIC18
                // The Basis part queues its own version query, an erase, the flash blocks from
                // WriteFlashMemory_MR_Basis, optionally the blank label, and a JumpToApp for the
                // Basis.
                if (ObleNia.Properties.Settings.Default.BASIS_CHECKED)
                {
                    
                    byte[] cmdReadBootloaderVersion = comHandler.CreateDataPacket(PCB_ID.MR_BASIS, null, null, null, ConnectionHandler.Command.ReadBootloaderVersion);
                    comHandler.transmitQueue.Add(cmdReadBootloaderVersion);

                    byte[] cmdEreseFlash = comHandler.CreateDataPacket(PCB_ID.MR_BASIS, null, null, null, ConnectionHandler.Command.EreseFlash);
                    comHandler.transmitQueue.Add(cmdEreseFlash);
                    
                    WriteFlashMemory_MR_Basis(SourceData.Source.Basis.flashMemory);

                    if (DeletQRCodeInfosFlag)
                    {
                        // Writes the all-0xFF block at EEPROM address 0. Its length goes into one
                        // byte, so it must stay below 256.
                        byte[] qrCodeInfosWrite = comHandler.CreateDataPacket(PCB_ID.MR_BASIS, EMPTY_QR_CODE, new Address(0,0,0,0), new NumberOfBytes((byte)EMPTY_QR_CODE.Length,0,0,0), ConnectionHandler.Command.WriteEEPROM);
                        comHandler.transmitQueue.Add(qrCodeInfosWrite);
                        DeletQRCodeInfosFlag = false;
                    }
                    
                    packet = comHandler.CreateDataPacket(PCB_ID.MR_BASIS, null, null, null, ConnectionHandler.Command.JumpToApp);
                    comHandler.transmitQueue.Add(packet);
                }
                #endregion
                #region Alle bisher gesendeten Befehle bestätigen lassen
                // Queued last, so the HMI starts its application only after every earlier command.
                packet = comHandler.CreateDataPacket(PCB_ID.MR_HMI, null, null, null, ConnectionHandler.Command.JumpToApp);
                comHandler.transmitQueue.Add(packet);
                #endregion
                #region Transmit Thread marking -- programming process can beginn...
                // The count is fixed here, after the queue is complete. The flags that follow
                // start the transmission.
                comHandler.numberOfMessagesInQueue = comHandler.transmitQueue.Count;
                comHandler.checkTimeout = true;
                comHandler.transmitWait = false;
                comHandler.TransmitEnable = true;

                comHandler.StartTimeMesurement(); // marked Start time here...
                #endregion

                
            }
            else
            {
                // Each failed condition gets its own message, so several can appear.
                if (comHandler.serialport == null || !comHandler.opened)
                {
                    MessageBox.Show("Error: Keine Verbindung!");
                }
                // && binds tighter than ||, so missing image data counts only when DEV_ID is not
                // 0x06, while missing HMI or Basis data always counts.
                if (SourceData.Source.HMI.hexData == null || SourceData.Source.Basis.hexData == null || SourceData.Source.Images.Data == null && Properties.Settings.Default.DEV_ID != 0x06) 
                {
                    MessageBox.Show("Error: Nicht alle Quelldateien sind korrekt geladen!");
                }

                if (!configUpdateRequest)
                {
                    MessageBox.Show("Error: Redundanz Bereich in Config-Datei ist nicht frei!");
                }

                // Since the connection is open, clicking Connect takes the disconnect branch:
                // JumpToApp is sent and the port closes.
                if (comHandler.serialport != null && comHandler.opened)
                {
                    btnConnect.PerformClick();
                }
            }
        }
        /// <summary>
        /// Blanks the four path boxes; the USB-Host path box is left as it is.
        /// </summary>
        private void ClearSourcePaths()
        {
            txtPic32_HMI_Qwelldatei.Text = txtPic18Qwelldatei.Text = txtImagesSource.Text = txtConfigQuellDatei.Text = "";
        }
        /// <summary>
        /// Shows the source paths of the matched assignment; the USB-Host path box is left
        /// unchanged.
        /// </summary>
        private void SetSourcePaths(DeviceAssignment SourceFolder)
        {
            txtPic32_HMI_Qwelldatei.Text = SourceFolder.Source.HMI.SourcePath;
            txtConfigQuellDatei.Text = SourceFolder.Source.Config.SourcePath;
            txtImagesSource.Text = SourceFolder.Source.Images.SourcePath;
            txtPic18Qwelldatei.Text = SourceFolder.Source.Basis.SourcePath;
        }


        /// <summary>
        /// Wired only to the 1.0 button, but it runs whenever either button of the pair is chosen.
        /// It saves the choice and sets the chunk size used for HMI and image packets: 4096 bytes
        /// for 1.0, otherwise 32768.
        /// </summary>
        private void rB_BasisVers1_0_CheckedChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.BASIS_BTL_VERS_1_0 = rB_BasisVers1_0.Checked;
            Properties.Settings.Default.Save();
            Images.EXT_FLASH_DATA_SIZE = Properties.Settings.Default.BASIS_BTL_VERS_1_0 ? 4 * 1024 : 32 * 1024;
        }

        #region MyProgrammInputBox
        /// <summary>
        /// A small modal prompt built in code: a label, a text box and an OK button.
        /// </summary>
        public static class InputBox
        {
            public static string Show(string title, string prompt, string defaultValue = "")
            {
                Form inputForm = new Form();
                Label promptLabel = new Label();
                TextBox inputTextBox = new TextBox();
                Button okButton = new Button();

                inputForm.Text = title;
                inputForm.StartPosition = FormStartPosition.CenterScreen;
                inputForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                inputForm.MinimizeBox = false;
                inputForm.MaximizeBox = false;
                inputForm.ClientSize = new Size(360, 130);

                promptLabel.Text = prompt;
                promptLabel.SetBounds(10, 15, 340, 20);

                inputTextBox.Text = defaultValue;
                inputTextBox.SetBounds(10, 40, 340, 25);

                okButton.Text = "OK";
                okButton.Size = new Size(100, 30);
                okButton.Location = new Point((inputForm.ClientSize.Width - okButton.Width) / 2, 80);
                okButton.Anchor = AnchorStyles.Bottom;
                // With AcceptButton set below, Enter closes the dialog with OK. Closing it another
                // way gives a different result, and the method then returns null.
                okButton.DialogResult = DialogResult.OK;

                inputForm.AcceptButton = okButton;

                inputForm.Controls.AddRange(new Control[] { promptLabel, inputTextBox, okButton });

                DialogResult result = inputForm.ShowDialog();
                // Read before Dispose, which releases the controls.
                string text = inputTextBox.Text;
                inputForm.Dispose();
                return result == DialogResult.OK ? text : null;
            }
        }
        #endregion
    }
}
