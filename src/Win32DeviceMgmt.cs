/*
 * Lists the serial-port devices currently present through the Windows SetupAPI, returning each
 * one's port name, device description and hardware ID. GetAllCOMPorts gets a device information
 * set for the COM-port interface class, walks it by index, and for each member calls three helpers
 * that read the PortName registry value and two device registry properties. The set handle is
 * owned by GetAllCOMPorts and destroyed in its finally block, so the helpers can only run while
 * that set is alive. If any helper throws, the whole enumeration is abandoned and no partial list
 * is returned.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ObleNia
{
    public class Win32DeviceMgmt
    {
        public static bool ExceptionEvent = false;
        /// <summary>
        /// One entry per enumerated device; ID holds only the first hardware ID, because
        /// StringBuilder marshaling stops at the first null character of the returned multi-string.
        /// </summary>
        public struct DeviceInfo
        {
            public string name;     // COMx
            public string decsription;      // USB Serial Port
            public string ID;       // USB VID_0403&PID_6001&MI_00 / ATML VID_03EB&PID_0007&MI_02
        }

        //constant declarations
        const uint DIGCF_PRESENT = 0x00000002;
        /// <summary>
        /// Combined with DIGCF_PRESENT in GetAllCOMPorts, this makes the GUID below be treated as a
        /// device interface class, so only attached devices exposing a COM-port interface are
        /// returned.
        /// </summary>
        const uint DIGCF_DEVICEINTERFACE = 0x00000010;
        const uint SPDRP_DEVICEDESC = (0x00000000); // DeviceDesc (R/W)
        const uint SPDRP_HARDWAREID = (0x00000001); // HardwareID (R/W)
        const uint DICS_FLAG_GLOBAL = (0x00000001);
        /// <summary>
        /// Selects the device's hardware key, which is where the PortName value read by
        /// GetDeviceName is stored.
        /// </summary>
        const uint DIREG_DEV = (0x00000001);
        /// <summary>
        /// Read-only access is enough because the key is only queried with RegQueryValueEx.
        /// </summary>
        const uint KEY_QUERY_VALUE = (0x0001);
        const string GUID_DEVINTERFACE_COMPORT = "86E0D1E0-8089-11D0-9CE4-08003E301F73";   //system setup class


        public static List<DeviceInfo> Devices;

        //Imports from Setup API
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiDestroyDeviceInfoList")]
        static extern int SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiEnumDeviceInfo")]
        static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, int MemberIndex, ref SP_DEVINFO_DATA DeviceInterfaceData);

        [DllImport(@"setupapi.dll", SetLastError = true)]
        static extern bool SetupDiGetDeviceRegistryProperty(
            IntPtr deviceInfoSet,
            ref SP_DEVINFO_DATA deviceInfoData,
            uint property,
            out uint propertyRegDataType,
            StringBuilder propertyBuffer,
            uint propertyBufferSize,
            out uint requiredSize);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr SetupDiGetClassDevs(ref Guid gClass,
            UInt32 iEnumerator,
            IntPtr hParent,
            UInt32 nFlags);

        //http://msdn.microsoft.com/en-us/library/windows/desktop/ff551063(v=vs.85).aspx
        [DllImport(@"Setupapi", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr SetupDiOpenDevRegKey(IntPtr hDeviceInfoSet,
            ref SP_DEVINFO_DATA deviceInfoData,
            uint scope,
            uint hwProfile,
            uint parameterRegistryValueKind,
            uint samDesired);

        //http://msdn.microsoft.com/en-us/library/windows/desktop/ms724911(v=vs.85).aspx
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int RegQueryValueEx(
            IntPtr hKey,
            string lpValueName,
            int lpReserved,
            out uint lpType,
            StringBuilder lpData,
            ref uint lpcbData);


        //http://msdn.microsoft.com/en-us/library/windows/desktop/ms724837(v=vs.85).aspx
        [DllImport(@"advapi32.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        static extern int RegCloseKey(IntPtr hKey);


        //Desc: http://msdn.microsoft.com/en-us/library/windows/desktop/ms679360(v=vs.85).aspx
        [DllImport("kernel32.dll")]
        static extern int GetLastError();

        /// <summary>
        /// Returns an empty list when no port is present, because the first SetupDiEnumDeviceInfo
        /// call at index 0 already fails. List order follows the member index of the set.
        /// </summary>
        public static List<DeviceInfo> GetAllCOMPorts()
        {
            //use the GUID that represents all the serial ports
            Guid guid = new Guid(GUID_DEVINTERFACE_COMPORT);

            //get the device information set that contains info for all the devices
            //that use serial port device interface
            IntPtr deviceInfoSet = SetupDiGetClassDevs(ref guid,
                0,
                IntPtr.Zero,
                DIGCF_DEVICEINTERFACE | DIGCF_PRESENT);

            // SetupDiGetClassDevs reports failure with INVALID_HANDLE_VALUE (-1).
            if (deviceInfoSet == IntPtr.Zero || deviceInfoSet == new IntPtr(-1))
            {
                throw new Exception("Failed to get device information set for the COM ports");
            }

            // The finally block frees the set whether the loop ends normally or a helper throws.
            try
            {
                List<DeviceInfo> devices = new List<DeviceInfo>();
                SP_DEVINFO_DATA da;
                //iterate to get all device info
                for (int iDevice = 0; ; iDevice++)
                {
                    // A fresh struct is built for each index and cbSize must be set before the
                    // call, since the API checks it against the native layout; Marshal.SizeOf
                    // gives 32 in a 64-bit process and 28 in a 32-bit one.
                    da = new SP_DEVINFO_DATA();
                    da.cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA));
                    bool success = SetupDiEnumDeviceInfo(deviceInfoSet, iDevice,
                        ref da);
                    // With two ports, indices 0 and 1 succeed and index 2 fails, ending with two
                    // entries; any other failure also ends the loop the same way.
                    if (!success)
                        break; //we got them all

                    DeviceInfo info;
                    // Each helper receives its own copy of da, so the ref passed to the native
                    // calls inside them refers to that copy.
                    info.name = GetDeviceName(deviceInfoSet, da);
                    info.decsription = GetDeviceDescription(deviceInfoSet, da);
                    info.ID = GetDeviceID(deviceInfoSet, da);
                    
                    devices.Add(info);
                }

                return devices;
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(deviceInfoSet);
            }
        }

        /// <summary>
        /// Opens the device's hardware registry key read-only, reads PortName (such as COM3), and
        /// closes the key again before returning.
        /// </summary>
        private static string GetDeviceName(IntPtr pDevInfoSet, SP_DEVINFO_DATA deviceInfoData)
        {
            //a. Open a registry key for device-specific configuration information:
            IntPtr m_openDevRegKeyHandle = IntPtr.Zero;

            m_openDevRegKeyHandle = SetupDiOpenDevRegKey(
                pDevInfoSet,
                ref deviceInfoData,
                DICS_FLAG_GLOBAL,
                0,
                DIREG_DEV,
                KEY_QUERY_VALUE
                );

            //check the value of the opened handle
            if (m_openDevRegKeyHandle == IntPtr.Zero)
                throw new Exception("Failed to open a registry key for device-specific configuration information");

            //b. Read the PortName registry value:
            uint propertyRegDataType;
            // RegQueryValueEx counts lpcbData in bytes, so passing the capacity of 256 allows 128
            // UTF-16 characters, ample for names like COM12.
            StringBuilder propertyBuffer = new StringBuilder(256);

            try
            {
                uint propertyBufferSize;
                propertyBufferSize = (uint)propertyBuffer.Capacity;

                //here you can check this manually:
                //http://msdn.microsoft.com/en-us/library/windows/hardware/ff546285(v=vs.85).aspx
                //#define REGSTR_VAL_PORTNAME     TEXT("PortName")


                int i = RegQueryValueEx(m_openDevRegKeyHandle, "PortName", 0, out propertyRegDataType, propertyBuffer, ref propertyBufferSize);
                // A nonzero result is a Win32 error code, for example when the value is missing;
                // the exception still passes through the finally that closes the key.
                if (i != 0)
                {
                    throw new Exception("Can not read registry value PortName for device " + deviceInfoData.ClassGuid);
                }
            }
            finally
            {
                //c. Close the key handle:
                RegCloseKey(m_openDevRegKeyHandle);
            }

            // The buffer is managed memory, so reading it after the key is closed is unaffected.
            return propertyBuffer.ToString();
        }

        /// <summary>
        /// Reads the SPDRP_DEVICEDESC property into a 256-character buffer and throws if the
        /// property cannot be read, including when it does not fit.
        /// </summary>
        private static string GetDeviceDescription(IntPtr hDeviceInfoSet, SP_DEVINFO_DATA deviceInfoData)
        {
            uint propertyRegDataType;
            StringBuilder propertyBuffer = new StringBuilder(256);

            uint propertyBufferSize;
            propertyBufferSize = (uint)propertyBuffer.Capacity;

            // The same variable is passed as the input size and receives the required size on
            // output; the result is not used afterwards.
            bool success = SetupDiGetDeviceRegistryProperty(hDeviceInfoSet, ref deviceInfoData,
            SPDRP_DEVICEDESC, out propertyRegDataType, propertyBuffer, propertyBufferSize, out propertyBufferSize);
            if (!success)
            {
                throw new Exception("Can not read registry value PortName for device " + deviceInfoData.ClassGuid);
            }
            return propertyBuffer.ToString();
        }

        /// <summary>
        /// Works like GetDeviceDescription but reads SPDRP_HARDWAREID, a list of IDs of which only
        /// the first reaches the returned string.
        /// </summary>
        private static string GetDeviceID(IntPtr hDeviceInfoSet, SP_DEVINFO_DATA deviceInfoData)
        {
            uint propertyRegDataType;
            StringBuilder propertyBuffer = new StringBuilder(256);

            uint propertyBufferSize;
            propertyBufferSize = (uint)propertyBuffer.Capacity;

            bool success = SetupDiGetDeviceRegistryProperty(hDeviceInfoSet, ref deviceInfoData,
                SPDRP_HARDWAREID, out propertyRegDataType, propertyBuffer, propertyBufferSize, out propertyBufferSize);
            if (!success)
            {
                throw new Exception("Can not read registry value PortName for device " + deviceInfoData.ClassGuid);
            }
            return propertyBuffer.ToString();
        }

        //used data structures
        private struct SP_DEVINFO_DATA
        {
            /// <summary>
            /// Field order and types must match the native SP_DEVINFO_DATA; Reserved is
            /// pointer-sized, which is why the struct size differs between 32-bit and 64-bit
            /// processes.
            /// </summary>
            public int cbSize;
            public Guid ClassGuid;
            public int DevInst;
            public UIntPtr Reserved;
        }

    }
}
