/*
 * Finds the firmware files in a version folder, checks that there is exactly one of each required
 * kind, and loads them into their handlers. VerifyFolderAndSetData classifies each file by its
 * name into a Datensatz of FileNameFormat entries. The LoadSourceFromFolder overloads call it,
 * keep the result in the static datensatz field and then feed each path to the matching handler's
 * Load, writing German status lines to a TextBox. LoadVersionsFolder fills a ComboBox with the
 * version subfolders to choose from. The hardware-ID strings are static and get rewritten while
 * names are parsed, so they describe the naming scheme of the last file that was recognized.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ObleNia.Properties;

namespace ObleNia
{
    /// <summary>
    /// One classified file: the name parts that identified it, its parsed version number and its
    /// full path. Vers2 is not set by the parser.
    /// </summary>
    public class FileNameFormat
    {
        public string DeviceType;
        public string HardwareID;
        public int Vers1;
        public int Vers2;
        public String Path;
    }

    /// <summary>
    /// The set of files one version folder has to supply. The constructor creates every entry, so
    /// the Path reads in LoadSourceFromFolder never hit a null entry, only a null Path.
    /// </summary>
    public class Datensatz
    {
        public FileNameFormat HexFilePic32_HMI;
        public FileNameFormat HexFilePic32_USB_Host;
        public FileNameFormat HexFilePic18;
        public FileNameFormat Images;
        public FileNameFormat Config;  // Config in EEPROM

        public Datensatz()
        {
            this.HexFilePic32_HMI = new FileNameFormat();
            this.HexFilePic32_USB_Host = new FileNameFormat();
            this.Images = new FileNameFormat();
            this.Config = new FileNameFormat();
            this.HexFilePic18 = new FileNameFormat();
        }
    }

    public static class SourceLoader
    {
        /// <summary>
        /// FILE_NAME_FORMAT_FALSE means no naming scheme has been recognized yet, and while it
        /// holds, a file is not classified.
        /// </summary>
        private enum FORMAT_ENUM
        {
            FILE_NAME_FORMAT_OLD,
            FILE_NAME_FORMAT_NEW,
            FILE_NAME_FORMAT_NEW_NEW,
            FILE_NAME_FORMAT_FALSE
        }

        /// <summary>
        /// Record from the last LoadSourceFromFolder call, or null when that folder failed the
        /// check.
        /// </summary>
        private static Datensatz datensatz = null;

        // HW - ID's
        static string HMI_HW_ID = "HMI_PIC32";
        /// <summary>
        /// These ID strings are compared with the second part of each name; VerifyFolderAndSetData
        /// switches them between the underscore IDs of the old scheme and the hyphenated ExpUlt IDs
        /// of the new ones.
        /// </summary>
        static string USB_Host_HW_ID = "USB_Host";
        static string BASIS_HW_ID = "BASIS_PIC18";
        static string IMAGES_HW_ID = "IMAGES";

        /// <summary>
        /// Positions of the parts in a split file name; the parser reads parts 0 to 2 as device
        /// type, hardware ID and version.
        /// </summary>
        const int DEVICE_TYPE = 0;
        const int HW_ID = 1;
        const int VERSION_HW = 2;
        const int VERSION_SW_RELEASE = 3;
        const int VERSION_SW_RC_SVN = 4;

        /// <summary>
        /// Old names are counted after a split on '.', the new ones after a split on '.' and '_'.
        /// OLD and NEW_NEW both have 5 parts, but the old scheme needs five dot parts and the new
        /// ones exactly one dot.
        /// </summary>
        const int NAME_LENGTH_OLD = 5;
        const int NAME_LENGTH_NEW = 6;
        const int NAME_LENGTH_NEW_NEW = 5;

        //------------------------------------------------
        // fill Firmware version number in Combobox
        public static void LoadVersionsFolder(ComboBox comboBoxSW_Vers, String dirPath)
        {

            try
            {
                // Only the subfolder names go into the list, not full paths, and items already in
                // the ComboBox are kept.
                System.Collections.Generic.List<string> subDirs = new System.Collections.Generic.List<string>(System.IO.Directory.EnumerateDirectories(dirPath));
                foreach (string dir in subDirs)
                {
                    comboBoxSW_Vers.Items.Add(Path.GetFileName(dir));
                }


                // Letzte verwendete SW-Version auswählen:
                if (comboBoxSW_Vers.Items.Count > 0)
                {
                    // Selects the version saved in the settings if it is among the folders,
                    // otherwise the last folder listed.
                    int i = comboBoxSW_Vers.Items.IndexOf(Settings.Default.SW_VERSION);
                    if (i != -1)
                        comboBoxSW_Vers.SelectedIndex = i;
                    else
                        comboBoxSW_Vers.SelectedIndex = comboBoxSW_Vers.Items.Count - 1;
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show("LoadVersionsFolder error:" + Environment.NewLine + Ex.Message);
                return;
            }

        }

        //------------------------------------------------
        public static void LoadSourceFromFolder_OnlyHMI(String directory, String Folder, int devID, TextBox txtDisplay, TextBox txtPic32_HMI_Qwelldatei, TextBox txtPic32_USB_Qwelldatei, TextBox txtImagesSource, TextBox txtConfigQuellDatei, TextBox txtPic18Qwelldatei,
            HexFilePic32Handler hexFileHMI, HexFilePic18Handler hexFilePic18,
        Images images, ConfigFileHandler configFileHandler)
        {
            String[] filesInFolder;
            try
            {
                // A missing or unreadable folder shows the exception text and returns before
                // txtDisplay is touched.
                filesInFolder = Directory.GetFiles(directory + "\\" + Folder);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            txtDisplay.ForeColor = System.Drawing.Color.Black;
            txtDisplay.Text += "---------------------------------------------------------" + Environment.NewLine;
            txtDisplay.Text += "Source Ordner: " + Folder + Environment.NewLine;
            txtDisplay.Text += Environment.NewLine;

            // The HMI image comes from an embedded resource under this fixed name and not from a
            // file in the folder; no other image is loaded here.
            String HMI_hex = "MR_ExpUlt_HMI_5_11_700";
            if (hexFileHMI.LoadFromResources(HMI_hex))
            {
                // Both the Load result and non-null hexData are needed before the source is
                // reported as loaded.
                if (hexFileHMI.hexData != null)
                {
                    txtPic32_HMI_Qwelldatei.Text = HMI_hex;
                    txtDisplay.Text += "Pic32-HMI Quelldatei ist erfolgreich geladen" + Environment.NewLine;
                }
            }
        }

        public static void LoadSourceFromFolder(String directory, String Folder, int devID, TextBox txtDisplay, TextBox txtPic32_HMI_Qwelldatei, TextBox txtPic32_USB_Qwelldatei, TextBox txtImagesSource, TextBox txtConfigQuellDatei, TextBox txtPic18Qwelldatei,
            HexFilePic32Handler hexFileHMI, HexFilePic18Handler hexFilePic18,
            Images images, ConfigFileHandler configFileHandler)
        {
            String[] filesInFolder;
            try
            {
                filesInFolder = Directory.GetFiles(directory + "\\" + Folder);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            // A null result means the folder did not pass the check, and that null also replaces
            // any earlier record in the static field.
            datensatz = VerifyFolderAndSetData(filesInFolder, devID);
            txtDisplay.ForeColor = System.Drawing.Color.Black;
            txtDisplay.Text += "---------------------------------------------------------" + Environment.NewLine;
            txtDisplay.Text += "Source Ordner: " + Folder + Environment.NewLine;
            // Status text without a line break; the next line adds it.
            txtDisplay.Text += datensatz != null ? "Die Daten sind erfolgreich überprüft" : "DIE SW-VERSION ENTSPRICHT NICHT DEM AUSGEWÄHLTEN GERÄT!";
            txtDisplay.Text += Environment.NewLine;

            if (datensatz != null)
            {
                if (devID <= (int)DEVICES_ID.MR_ULT)
                {
                    // Each file is loaded on its own; a failed load only leaves out its success
                    // line, and the other files are still loaded.
                    if (hexFileHMI.Load(datensatz.HexFilePic32_HMI.Path))
                    {
                        if (hexFileHMI.hexData != null)
                        {
                            txtPic32_HMI_Qwelldatei.Text = datensatz.HexFilePic32_HMI.Path;
                            txtDisplay.Text += "Pic32-HMI Quelldatei ist erfolgreich geladen" + Environment.NewLine;
                        }
                    }


                    {
                        if (hexFilePic18.Load(datensatz.HexFilePic18.Path))
                        {
                            if (hexFilePic18.hexData != null)
                            {
                                txtPic18Qwelldatei.Text = datensatz.HexFilePic18.Path;
                                txtDisplay.Text += "Pic18 Quelldatei ist erfolgreich geladen" + Environment.NewLine;
                            }
                        }

                        if (images.Load(datensatz.Images.Path))
                        {
                            txtImagesSource.Text = datensatz.Images.Path;
                            txtDisplay.Text += "Bilder sind erfolgreich geladen" + Environment.NewLine;
                        }

                        // The config loader also gets devID, and unlike the other files its
                        // failure is written to the display.
                        if (configFileHandler.Load(datensatz.Config.Path, devID))
                        {
                            txtConfigQuellDatei.Text = datensatz.Config.Path;
                            txtDisplay.Text += "Konfigdatei ist erfolgreich geladen" + Environment.NewLine;
                        }
                        else
                        {
                            txtDisplay.Text += "KONFIGDATEI IST NICHT GELADEN!" + Environment.NewLine;
                        }
                    }
                }
            }
            else
            {
                // Clears the hex, image data and text boxes so that data from a previously loaded
                // folder is not left ready after a failed check.
                hexFileHMI.hexData = null;
                txtPic32_HMI_Qwelldatei.Text = "";
                hexFilePic18.hexData = null;
                txtPic18Qwelldatei.Text = "";
                images.Data = null;
                txtImagesSource.Text = "";
                MessageBox.Show("DIE SW-VERSION ENTSPRICHT NICHT DEM AUSGEWÄHLTEN GERÄT!");
            }
            txtDisplay.Text += "---------------------------------------------------------" + Environment.NewLine;
        }

        /// <summary>
        /// Works like the overload above, but each flag chooses whether that file is loaded.
        /// Directory.GetFiles is not wrapped here, so a missing folder throws to the caller.
        /// </summary>
        public static void LoadSourceFromFolder(String directory, String Folder, int devID, TextBox txtDisplay, TextBox txtPic32_HMI_Qwelldatei, TextBox txtPic32_USB_Qwelldatei, TextBox txtImagesSource, TextBox txtConfigQuellDatei, TextBox txtPic18Qwelldatei,
            HexFilePic32Handler hexFileHMI, HexFilePic18Handler hexFilePic18,
            Images images, ConfigFileHandler configFileHandler, bool enableHMI, bool enableBasis, bool enableUSBhost, bool enableImages, bool enableConfig)
        {
            String[] filesInFolder = Directory.GetFiles(directory + "\\" + Folder);

            datensatz = VerifyFolderAndSetData(filesInFolder, devID);
            txtDisplay.ForeColor = System.Drawing.Color.Black;
            txtDisplay.Text += "---------------------------------------------------------" + Environment.NewLine;
            txtDisplay.Text += "Source Ordner: " + Folder + Environment.NewLine;
            txtDisplay.Text += datensatz != null ? "Die Daten sind erfolgreich überprüft" : "DIE SW-VERSION ENTSPRICHT NICHT DEM AUSGEWÄHLTEN GERÄT!";
            if (datensatz == null)
                MessageBox.Show("DIE SW-VERSION ENTSPRICHT NICHT DEM AUSGEWÄHLTEN GERÄT!");
            txtDisplay.Text += Environment.NewLine;

            if (datensatz != null)
            {
                if (devID <= (int)DEVICES_ID.MR_ULT)
                {
                    if (enableHMI)
                    {
                        if (hexFileHMI.Load(datensatz.HexFilePic32_HMI.Path))
                        {
                            if (hexFileHMI.hexData != null)
                            {
                                txtPic32_HMI_Qwelldatei.Text = datensatz.HexFilePic32_HMI.Path;
                                txtDisplay.Text += "Pic32-HMI Quelldatei ist erfolgreich geladen" + Environment.NewLine;
                            }
                        }
                    }

                    if (enableBasis)
                    {
                        if (hexFilePic18.Load(datensatz.HexFilePic18.Path))
                        {
                            if (hexFilePic18.hexData != null)
                            {
                                txtPic18Qwelldatei.Text = datensatz.HexFilePic18.Path;
                                txtDisplay.Text += "Pic18 Quelldatei ist erfolgreich geladen" + Environment.NewLine;
                            }
                        }
                    }

                    if (enableImages)
                    {
                        if (images.Load(datensatz.Images.Path))
                        {
                            txtImagesSource.Text = datensatz.Images.Path;
                            txtDisplay.Text += "Bilder sind erfolgreich geladen" + Environment.NewLine;
                        }
                    }

                    if (enableConfig)
                    {
                        if (configFileHandler.Load(datensatz.Config.Path, devID))
                        {
                            txtConfigQuellDatei.Text = datensatz.Config.Path;
                            txtDisplay.Text += "Konfigdatei ist erfolgreich geladen" + Environment.NewLine;
                        }
                        else
                        {
                            txtDisplay.Text += "KONFIGDATEI IST NICHT GELADEN!" + Environment.NewLine;
                        }
                    }
                }
            }
            else
            {
                hexFileHMI.hexData = null;
                txtPic32_HMI_Qwelldatei.Text = "";
                hexFilePic18.hexData = null;
                txtPic18Qwelldatei.Text = "";
                images.Data = null;
                txtImagesSource.Text = "";
            }
            txtDisplay.Text += "---------------------------------------------------------" + Environment.NewLine;
        }

        /// <summary>
        /// Classifies each name, counts how many valid files of each required kind turned up, and
        /// returns the filled record only when there is exactly one HMI hex, one PIC18 hex, one
        /// image file and one config file. Otherwise it returns null, which includes a folder read
        /// for any devID other than MR_EXP or MR_ULT.
        /// </summary>
        public static Datensatz VerifyFolderAndSetData(String[] filesInFolder, int devID)
        {
            int anz_HexFilePic32_HMI = 0;
            int anz_HexFilePic32_USB_Host = 0;
            int anz_HexFilePic18 = 0;
            int anz_Images = 0;
            int anz_Config = 0;

            Datensatz datensatz = new Datensatz();

            // Set once a name matches a scheme and not reset for each file, so a later name that
            // matches no scheme is still judged by the last scheme found.
            FORMAT_ENUM FILE_NAME_FORMAT = FORMAT_ENUM.FILE_NAME_FORMAT_FALSE;
            try
            {
                foreach (string pathFile in filesInFolder)
                {
                    string fileName = Path.GetFileName(pathFile);
                    // Text after the last dot; a name with no dot gives LastIndexOf -1, so the
                    // whole name becomes ext and matches no case.
                    string ext = fileName.Substring(fileName.LastIndexOf(".") + 1);

                    string[] splits = fileName.Split('.');
                    string[] deviceTypeName = null;

                    // Old scheme, five dot-separated parts: for example MR_E.HMI_PIC32.5.11.hex
                    // gives device type MR_E, hardware ID HMI_PIC32 and version 5.
                    if (splits.Length == NAME_LENGTH_OLD)
                    {
                        FILE_NAME_FORMAT = FORMAT_ENUM.FILE_NAME_FORMAT_OLD;
                        HMI_HW_ID = "HMI_PIC32";
                        USB_Host_HW_ID = "USB_Host";
                        BASIS_HW_ID = "BASIS_PIC18";
                        IMAGES_HW_ID = "IMAGES";
                    }
                    else if (splits.Length == 2)
                    {
                        // With exactly one dot, the name is split again on '_' as well, and that
                        // split is the one used further down.
                        splits = fileName.Split(new char[] { '.', '_' });

                        if (splits.Length == NAME_LENGTH_NEW)
                        {
                            // New scheme, six parts, where part 4 holds exactly one hyphen:
                            // MR_ExpUlt-HMI_5_11_1-2.hex gives MR, ExpUlt-HMI, 5, 11, 1-2 and hex.
                            deviceTypeName = splits[4].Split('-');
                            if (deviceTypeName != null && deviceTypeName.Length == 2)
                            {
                                FILE_NAME_FORMAT = FORMAT_ENUM.FILE_NAME_FORMAT_NEW;
                                HMI_HW_ID = "ExpUlt-HMI";
                                USB_Host_HW_ID = "ExpUlt-USB-Host";
                                BASIS_HW_ID = "ExpUlt-BASIS";
                                IMAGES_HW_ID = "ExpUlt-IMAGES";
                            }
                        }
                        else if (splits.Length == NAME_LENGTH_NEW_NEW)
                        {
                            // Newest scheme, five parts, where part 3 holds exactly one hyphen:
                            // MR_ExpUlt-HMI_5_1-2.hex gives MR, ExpUlt-HMI, 5, 1-2 and hex.
                            deviceTypeName = splits[3].Split('-');
                            if (deviceTypeName != null && deviceTypeName.Length == 2)
                            {
                                FILE_NAME_FORMAT = FORMAT_ENUM.FILE_NAME_FORMAT_NEW_NEW;
                                HMI_HW_ID = "ExpUlt-HMI";
                                USB_Host_HW_ID = "ExpUlt-USB-Host";
                                BASIS_HW_ID = "ExpUlt-BASIS";
                                IMAGES_HW_ID = "ExpUlt-IMAGES";
                            }
                        }
                    }

                    // Only hex, dat and config files are classified; any other file in the folder
                    // is passed over.
                    if ((ext == "hex" || ext == "dat" || ext == "config") && FILE_NAME_FORMAT != FORMAT_ENUM.FILE_NAME_FORMAT_FALSE)
                    {
                        string deviceType = splits[DEVICE_TYPE];
                        string HW_Id = splits[HW_ID];

                        // Files whose device type does not start with MR, or any devID other than
                        // MR_EXP or MR_ULT, leave every count at zero, so the check at the end
                        // fails.
                        if (deviceType.StartsWith("MR") && (devID == (int)DEVICES_ID.MR_EXP || devID == (int)DEVICES_ID.MR_ULT))
                        {
                            FileNameFormat file = null;

                            switch (ext)
                            {
                                case "hex":
                                    if (HW_Id == HMI_HW_ID)
                                    {
                                        file = datensatz.HexFilePic32_HMI;

                                        try
                                        {
                                            file.Vers1 = int.Parse(splits[VERSION_HW]);
                                            file.DeviceType = deviceType;
                                            file.HardwareID = HW_Id;
                                            file.Path = pathFile;
                                            // A file counts and fills the record only when its
                                            // version part parses; a second such file of the same
                                            // kind raises the count to 2, so the check fails.
                                            anz_HexFilePic32_HMI++;
                                        }
                                        catch (FormatException) { }
                                        catch (OverflowException) { }
                                    }
                                    else if (HW_Id == USB_Host_HW_ID)
                                    {
                                        file = datensatz.HexFilePic32_USB_Host;

                                        try
                                        {
                                            file.Vers1 = int.Parse(splits[VERSION_HW]);
                                            file.DeviceType = deviceType;
                                            file.HardwareID = HW_Id;
                                            file.Path = pathFile;
                                            // USB host files are counted and stored, but their
                                            // count does not take part in the final check.
                                            anz_HexFilePic32_USB_Host++;
                                        }
                                        catch (FormatException) { }
                                        catch (OverflowException) { }
                                    }
                                    else if (HW_Id == BASIS_HW_ID && (devID == (int)DEVICES_ID.MR_EXP || devID == (int)DEVICES_ID.MR_ULT))
                                    {
                                        file = datensatz.HexFilePic18;

                                        try
                                        {
                                            file.Vers1 = int.Parse(splits[VERSION_HW]);
                                            file.DeviceType = deviceType;
                                            file.HardwareID = HW_Id;
                                            file.Path = pathFile;
                                            anz_HexFilePic18++;
                                        }
                                        catch (FormatException) { }
                                        catch (OverflowException) { }
                                    }
                                    break;

                                case "dat":
                                    // Image data is the only dat file taken, and only when its
                                    // hardware ID matches the current IMAGES ID.
                                    if (HW_Id == IMAGES_HW_ID)
                                    {
                                        file = datensatz.Images;

                                        try
                                        {
                                            file.Vers1 = int.Parse(splits[VERSION_HW]);
                                            file.DeviceType = deviceType;
                                            file.HardwareID = HW_Id;
                                            file.Path = pathFile;
                                            anz_Images++;
                                        }
                                        catch (FormatException) { }
                                        catch (OverflowException) { }
                                    }
                                    break;

                                case "config":
                                    // In the old scheme the device type keeps its underscore, so
                                    // MR_E or MR_U picks the device for the plain EEPROM ID. In
                                    // the new schemes the device type is just MR, and the
                                    // hyphenated hardware ID (Exp- or Ult-EEPROM) picks it
                                    // instead.
                                    if ((HW_Id == "EEPROM" && ((deviceType == "MR_E" && devID == (int)DEVICES_ID.MR_EXP) || (deviceType == "MR_U" && devID == (int)DEVICES_ID.MR_ULT)))
                                        || (HW_Id == "Exp-EEPROM" && devID == (int)DEVICES_ID.MR_EXP)
                                        || (HW_Id == "Ult-EEPROM" && devID == (int)DEVICES_ID.MR_ULT))
                                    {
                                        file = datensatz.Config;

                                        try
                                        {
                                            file.Vers1 = int.Parse(splits[VERSION_HW]);
                                            file.DeviceType = deviceType;
                                            file.HardwareID = HW_Id;
                                            file.Path = pathFile;
                                            anz_Config++;
                                        }
                                        catch (FormatException) { }
                                        catch (OverflowException) { }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other exception, such as a bad path, aborts the whole scan and returns null
                // after showing the message.
                MessageBox.Show("VerifyFolderAndSetData error:" + Environment.NewLine + ex.Message);
                datensatz = null;
                return null;
            }

            // Zero files of a kind and two files of a kind both fail, so a folder with two HMI hex
            // files is rejected even if everything else is present.
            if (anz_HexFilePic32_HMI != 1
                || anz_Images != 1
                || anz_Config != 1
                || anz_HexFilePic18 != 1) // HexFilePic32_USB_Host jetzt nicht mehr
            {
                datensatz = null;
            }

            return datensatz;
        }
    }
}
