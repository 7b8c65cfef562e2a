using System;
using System.Collections.Generic;

namespace ObleNia
{
    public class Device
    {
        public int DEVICEID = 0x2AA; // PIC18F45K22
        public int WRITE_FLASH_BLOCKSIZE = 0x40; // block size for WRITE function
        public int ERASE_FLASH_BLOCKSIZE = 0x40; // block size for ERASE function
        public int END_FLASH = 0x8000; // last address in FLASH memory
        public int END_GPR = 0x600; // last address in SRAM data memory
        public string NAME = "18F45K22";

        //Konstruktor
        public Device(string NAME, int DEVICEID, int WRITE_FLASH_BLOCKSIZE, int ERASE_FLASH_BLOCKSIZE, int END_FLASH, int END_GPR)
        {
            this.DEVICEID = DEVICEID;
            this.WRITE_FLASH_BLOCKSIZE = WRITE_FLASH_BLOCKSIZE;
            this.ERASE_FLASH_BLOCKSIZE = ERASE_FLASH_BLOCKSIZE;
            this.END_FLASH = END_FLASH;
            this.END_GPR = END_GPR;
            this.NAME = NAME;
        }
    }



    /// <summary>
    /// Table of supported parts that SetDevice searches by name; the list is built anew with each
    /// DeviceList instance.
    /// </summary>
    public class DeviceList
    {
        public List<Device> DeviceParameterList = new List<Device>
        {
            new Device("18F45K22", 0x2AA, 0x40, 0x40, 0x8000, 0x600),
            new Device("18F47K42", 0x6CA0, 0x80, 0x80, 0x20000, 0x2000)
        };
    }

    public static class Microcontroller
    {
        /// <summary>
        /// Copies the parameters of the first list entry whose NAME matches devName into the static
        /// fields below. If no entry matches, the fields keep their previous values and no error is
        /// raised.
        /// </summary>
        public static void SetDevice(String devName)
        {
            foreach (var name in DEVICE_LIST.DeviceParameterList)
            {
                // String == here is an ordinal, case-sensitive comparison, so "18f45k22" finds
                // nothing.
                if(name.NAME == devName)
                {
                    DEVICEID = name.DEVICEID;
                    WRITE_FLASH_BLOCKSIZE = name.WRITE_FLASH_BLOCKSIZE;
                    ERASE_FLASH_BLOCKSIZE = name.ERASE_FLASH_BLOCKSIZE;
                    END_FLASH = name.END_FLASH;
                    END_GPR = name.END_GPR;
                    NAME = devName;
                    break;
                }
            }
        }
        public static int DEVICEID = 0x2AA; // PIC18F45K22
        public static int WRITE_FLASH_BLOCKSIZE = 0x40; // block size for WRITE function
        public static int ERASE_FLASH_BLOCKSIZE = 0x40; // block size for ERASE function
        public static int END_FLASH = 0x8000; // last address in FLASH memory
        public static int END_GPR = 0x600; // last address in SRAM data memory
        public static String NAME = "18F45K22";
        /// <summary>
        /// Initialized after the fields above, in textual order, so SetDevice finds a populated
        /// list once the class is first used.
        /// </summary>
        public static DeviceList DEVICE_LIST = new DeviceList();
    }

    public static class BootloaderInformations
    {
        public static string Version = "";
        public static int BootloaderStartAddress = 0x7D00;
        public static int BootloaderSize = 0x300;

        /// <summary>
        /// Restores the defaults, which match the 18F45K22: 0x8000 - 0x300 gives the start address
        /// 0x7D00.
        /// </summary>
        public static void Reset()
        {
            Version = "";
            BootloaderStartAddress = 0x7D00;
            BootloaderSize = 0x300;
        }

        /// <summary>
        /// Reads Microcontroller.END_FLASH, so call Microcontroller.SetDevice with the same name
        /// first or the start address is computed from the wrong flash size.
        /// </summary>
        public static void Set(string devName)
        {
            Version = "";
            if (devName == "18F47K42") BootloaderSize = 0x1000;//4096
            else BootloaderSize = 0x300;//768
            // The bootloader sits at the top of flash. For example, the 18F47K42 gives 0x20000 -
            // 0x1000 = 0x1F000.
            BootloaderStartAddress = Microcontroller.END_FLASH - BootloaderSize;
        }
    }
}
