using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;


namespace ObleNia
{
    public class ScannerEventHandler
    {
        // scanned string length is at most 38 chars
        public const int SCANNED_STRING_MAX_LENGTH = 38;
        private const int SCANNED_STRING_MIN_LENGTH = 5;
        // mat_nr length is at most 18 chars
        public const int MAT_NR_MAX_LENGTH = 18;
        // serial_nr length is at most 12 chars
        public const int SERIAL_NR_MAX_LENGTH = 12;
        // prod_order length is at most 8 chars
        public const int PRODUCT_ORDER_MAX_LENGTH = 8;

        ComboBox comboBoxDeviceType;

        public bool LoadSuccessful = false;

        public ScannerEventHandler(string scannedString, ComboBox comboBoxDeviceType)
        {   
            this.comboBoxDeviceType = comboBoxDeviceType;

            // Cleared first so nothing from an earlier scan is left behind when this scan fails
            // partway.
            QRcodeInfos.Clear();

            // Runs once. Each failing step breaks out early, which leaves LoadSuccessful false;
            // every step shows its own error message before returning failure.
            do
            {
                // first get the information from the scanned data string
                if (Scanner_GetQRcodeInfos(scannedString) == false)
                {
                    break;
                }

                // second get the devices id from the sc. data string
                int devType = Scanner_GetDeviceType(QRcodeInfos.MatNr);
                // 0 means no device was found, and Scanner_GetDeviceType has already shown the
                // reason.
                if (devType == 0)
                {
                    break;
                }

                if (Scanner_SetDeviceType(devType) == false)
                {
                    break;
                }

                LoadSuccessful = true;
            }
            while (false);
        }

        // scanner string  = 18 chars MAT_NR + 12 chars SERIAL_NR + 8 chars PRODUCTION_ORDER 
        private bool Scanner_GetQRcodeInfos(string scannedString)
        {
            bool invalid = false;

            try
            {
                // Length is checked on the raw string before splitting. The minimum of 5 fits one
                // character per field plus the two '#' separators.
                if (scannedString.Length < SCANNED_STRING_MIN_LENGTH
                 || scannedString.Length > SCANNED_STRING_MAX_LENGTH)
                {
                    invalid = true;
                }
                else
                {

                    // split scanned string
                    string[] splittedScannedString = scannedString.Split('#');

                    // check it, it should contain always 3 parts
                    if (splittedScannedString.Length != 3)
                    {
                        invalid = true;
                    }
                    else
                    {
                        // Each part is trimmed before its length is checked, so surrounding spaces
                        // do not count toward the limits.
                        if (splittedScannedString[0].Trim().Length > MAT_NR_MAX_LENGTH
                         || splittedScannedString[1].Trim().Length > SERIAL_NR_MAX_LENGTH
                         || splittedScannedString[2].Trim().Length > PRODUCT_ORDER_MAX_LENGTH)
                        {
                            invalid = true;
                        }else
                        {
                            QRcodeInfos.MatNr = splittedScannedString[0].Trim();
                            QRcodeInfos.SerialNr = splittedScannedString[1].Trim();
                            QRcodeInfos.ProductionOrder = splittedScannedString[2].Trim();
                        }
                    }
                }

                // All format errors share this one message. Exceptions are caught below and show
                // their own message instead.
                if (invalid == true) {MessageBox.Show("Error:" + Environment.NewLine + "Scanner Informationen Format ist ungültig!");}
            }catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
                invalid = true;
            }

            return !invalid;
        }

        public int Scanner_GetDeviceType(string scannedMatNr)
        {
            int devID = 0;

            // 0 means no message, 1 means the assignment list is not loaded, and 2 means no entry
            // with a known device name matched the material number.
            int mode = 0;
        
            // no info about the devices from mat.nr. assignment availble yet
            if (DeviceAssignmentLoader.DeviceAssignmentList == null)
            {
                mode = 1;
            }else// search the mat numbers from the assignment file
            {
                bool foundMatNr = false;

                foreach(DeviceAssignment assign in DeviceAssignmentLoader.DeviceAssignmentList)
                {
                    // An entry that matches but has an unknown device name is skipped, and the
                    // search goes on with later entries.
                    if (assign.MatNr == QRcodeInfos.MatNr)
                    {
                        // get the device id
                        switch (assign.DevName)
                        {
                            // Note: MR EXPERT und ULTIMATE können auf beiden HW Plattformen laufen

                            case "MR_EXPERT":

                                devID = (int)DEVICES_ID.MR_EXP;
                                foundMatNr = true;
                                break;

                            case "SELVENIA":

                                devID = (int)DEVICES_ID.MR_ULT;
                                foundMatNr = true;
                                break;
                        }

                        // found assignment? break the for-schleife
                        if (foundMatNr)
                        {
                            // save the device name
                            QRcodeInfos.Device = assign.DevName;
                            break;
                        }
                    }
                }

                // no assignment found, unknown device before this point
                if (devID == 0){ mode = 2;}
 
            }

            switch(mode)
            {
                // couldnt load the devices file
                case 1: MessageBox.Show("Error:" + Environment.NewLine + "Die Datei Device_To_Material_Number_Assignment.xml" + Environment.NewLine + "existiert nicht oder ist ungültig!"); break;
                // unknown device id
                case 2: MessageBox.Show("Error:" + Environment.NewLine + "Materialnummer ist ungültig!"); break;
            }

            return devID;
        }

        private bool Scanner_SetDeviceType(int devType)
        {
            bool valid = true;

            // MR_EXPERT or SELVENIA
            if (devType == (int)DEVICES_ID.MR_EXP || devType == (int)DEVICES_ID.MR_ULT)
            {
                // Maps device ID 7 to index 0 and 8 to index 1, so the combo box must list
                // MR_EXPERT first and SELVENIA second.
                comboBoxDeviceType.SelectedIndex = devType - (int)DEVICES_ID.MR_EXP;
            }
            else
            {
                valid = false;
                MessageBox.Show("Error:" + Environment.NewLine + "Device ID ist ungültig!");
            }

            return valid;
        }

        public static ConfigData DummyScannData()
        {
            ConfigData cfgData = new ConfigData();

            // init dummy value, mat. nr. lenght = 18, serial number length = 12, production order length = 8
            string matNr = "0";
            string serialNr = "0";
            string prodOrder = "0";
            // Each field is padded with '\0' up to its maximum length, e.g. "0" plus 17 nulls
            // gives 18 chars. The total is 18 + 12 + 8 = 38 chars, which equals
            // SCANNED_STRING_MAX_LENGTH.
            while (matNr.Length < ScannerEventHandler.MAT_NR_MAX_LENGTH)
            {
                matNr += '\0';
            }
            while (serialNr.Length < ScannerEventHandler.SERIAL_NR_MAX_LENGTH)
            {
                serialNr += '\0';
            }
            while (prodOrder.Length < ScannerEventHandler.PRODUCT_ORDER_MAX_LENGTH)
            {
                prodOrder += '\0';
            }


            string dummy = matNr + serialNr + prodOrder;
            byte[] data = Converter.StringToByteArray(dummy);

            cfgData.Add(data, ConfigFileHandler.SCANN_DATA_START_ADDRESS);

            return cfgData;
        }
    }
}
