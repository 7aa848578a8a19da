/*
 * Ejects the removable USB or SD device behind a drive letter, using SetupAPI and the
 * configuration manager. Eject maps the mount point to a volume and asks the storage driver for
 * that volume's device number. It then walks the present disk interfaces until one reports the
 * same number. From that disk it climbs the device tree with CM_Get_Parent until it finds a node
 * that is removable and of class USB or SDHost, and requests the eject there. GetProperty and
 * GetDeviceNumber are the helpers it uses to read device properties and device numbers.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace FlashAirSetupTool.Util
{
    internal class EjectUtility
    {
        private EjectUtility()
        {
        }

        /// <summary>
        /// Declared as a class so native calls receive it by reference. cbSize is filled at
        /// construction because SetupAPI rejects the structure unless it holds the marshaled size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class SP_DEVINFO_DATA
        {
            internal int cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA));
            internal Guid classGuid = Guid.Empty;
            internal int devInst;
            internal IntPtr reserved = IntPtr.Zero;
        }

        #region Constants
        internal const int INVALID_HANDLE_VALUE = -1;
        internal const int OPEN_EXISTING = 3;
        internal const int ERROR_NO_MORE_ITEMS = 259;
        internal const int ERROR_INSUFFICIENT_BUFFER = 122;
        internal const int ERROR_INVALID_DATA = 13;

        internal const string GUID_DEVINTERFACE_DISK = "53f56307-b6bf-11d0-94f2-00a0c91efb8b"; // GUID for Disk device class
        internal const int DN_DISABLEABLE = 0x00002000;
        internal const int DN_REMOVABLE = 0x00004000;
        internal const int DN_WILL_BE_REMOVED = 0x00040000;   // DN_WILL_BE_REMOVED

        internal const int DIGCF_PRESENT = 2;
        internal const int DIGCF_DEVICEINTERFACE = 16;

        /// <summary>
        /// Bit flags read from the SPDRP_CAPABILITIES property; Eject only tests Removable.
        /// </summary>
        [Flags]
        public enum DeviceCapabilities
        {
            Unknown = 0x0,
            LockSupported = 0x00000001,
            EjectSupported = 0x00000002,
            Removable = 0x00000004,
            DockDevice = 0x00000008,
            UniqueId = 0x00000010,
            SilentInstall = 0x00000020,
            RawDeviceOk = 0x00000040,
            SurpriseRemovalOk = 0x00000080,
            HardwareDisabled = 0x00000100,
            NonDynamic = 0x00000200,
        }

        /// <summary>
        /// Property codes passed to GetProperty. SPDRP_CAPABILITIES is read as an int of capability
        /// bits, and SPDRP_CLASS as the setup class name string.
        /// </summary>
        internal const int SPDRP_CAPABILITIES = 0x0000000f;
        internal const int SPDRP_CLASS = 0x00000007;
        #endregion

        #region API Calls
        [DllImport("Kernel32.dll", SetLastError = true)]
        internal static extern IntPtr CreateFile(string lpFileName, int dwDesiredAccess,
            int dwShareMode, IntPtr lpSecurityAttributes, int dwCreationDisposition,
            int dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("Kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        internal static extern bool GetVolumeNameForVolumeMountPoint(string volumeName, System.Text.StringBuilder uniqueVolumeName, int uniqueNameBufferCapacity);

        [DllImport("Kernel32.dll", SetLastError = true)]
        internal static extern bool DeviceIoControl(
            IntPtr hDevice, // handle to device of interest
            int dwIoControlCode, // control code of operation to perform
            IntPtr lpInBuffer, // pointer to buffer to supply input data
            int nInBufferSize, // size of input buffer
            IntPtr lpOutBuffer, // pointer to buffer to receive output data
            int nOutBufferSize, // size of output buffer
            out int lpBytesReturned, // pointer to variable to receive output byte count
            IntPtr lpOverlapped);

        //SetupApi declarations
        [DllImport("setupapi.dll")]
        internal static extern int CM_Get_Parent(
            ref int pdnDevInst,
            int dnDevInst,
            int ulFlags);

        [DllImport("setupapi.dll")]
        internal static extern int CM_Get_Device_ID(
            int dnDevInst,
            StringBuilder buffer,
            int bufferLen,
            int ulFlags);

        [DllImport("setupapi.dll")]
        internal static extern int CM_Request_Device_Eject(
            int dnDevInst,
            out PNP_VETO_TYPE pVetoType,
            StringBuilder pszVetoName,
            int ulNameLength,
            int ulFlags);

        /// <summary>
        /// Same native entry point as above, but the veto type is a raw pointer, so IntPtr.Zero and
        /// a null name buffer can be passed.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "CM_Request_Device_Eject")]
        internal static extern int CM_Request_Device_Eject_NoUi(
            int dnDevInst,
            IntPtr pVetoType,
            StringBuilder pszVetoName,
            int ulNameLength,
            int ulFlags);

        /// <summary>
        /// Outcome reported by an eject request. Any value other than Ok means the eject was
        /// refused, and Eject then returns the member's name as its result.
        /// </summary>
        internal enum PNP_VETO_TYPE : int
        {
            Ok,
            TypeUnknown,
            LegacyDevice,
            PendingClose,
            WindowsApp,
            WindowsService,
            OutstandingOpen,
            Device,
            Driver,
            IllegalDeviceRequest,
            InsufficientPower,
            NonDisableable,
            LegacyDriver
        }

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern int CM_Get_DevNode_Status(
            ref UInt32 pulStatus,
            ref UInt32 pulProblemNumber,
            int dnDevInst,
            UInt32 ulFlags);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern IntPtr SetupDiGetClassDevs(
            ref Guid classGuid,
            int enumerator,
            IntPtr hwndParent,
            int flags);

        /// <summary>
        /// cbSize must be set to the marshaled size before each enumeration call, as Eject does for
        /// every index.
        /// </summary>
        internal struct SP_DEVICE_INTERFACE_DATA
        {
            internal UInt32 cbSize;
            internal Guid interfaceClassGuid;
            internal UInt32 flags;
            internal UIntPtr reserved;
        }

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool SetupDiEnumDeviceInterfaces(
            IntPtr deviceInfoSet,
            IntPtr deviceInfoData,
            ref Guid interfaceClassGuid,
            UInt32 memberIndex,
            ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiOpenDeviceInfo(
            IntPtr deviceInfoSet,
            string deviceInstanceId,
            IntPtr hwndParent,
            Int32 openFlags,
            SP_DEVINFO_DATA deviceInfoData);


        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool SetupDiGetDeviceInterfaceDetail(
            IntPtr deviceInfoSet,
            ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
            IntPtr deviceInterfaceDetailData,
            UInt32 deviceInterfaceDetailDataSize,
            ref UInt32 requiredSize,
            IntPtr deviceInfoData);

        /// <summary>
        /// The path is marshaled as a fixed 256-character field so PtrToStructure can read it back
        /// from the unmanaged buffer. cbSize here is not this struct's size but the native header
        /// size that Eject sets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            internal int cbSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string DevicePath;
        }

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool SetupDiGetDeviceRegistryProperty(
            IntPtr deviceInfoSet,
            SP_DEVINFO_DATA deviceInfoData,
            Int32 property,
            out Int32 propertyRegDataType,
            IntPtr propertyBuffer,
            Int32 propertyBufferSize,
            out Int32 requiredSize);

        [DllImport("setupapi.dll")]
        internal static extern uint SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        /// <summary>
        /// Output of IOCTL_STORAGE_GET_DEVICE_NUMBER. Eject compares only DeviceNumber, so a volume
        /// and the disk holding it match on the same number.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct STORAGE_DEVICE_NUMBER
        {
            public int DeviceType;
            public int DeviceNumber;
            public int PartitionNumber;
        }

        internal const int IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x002D1080;

        #endregion

        /// <summary>
        /// Returns null on success or for a null or empty drive, and the veto type's name if the
        /// eject is refused. Any exception produces its message, and "Error" is returned when no
        /// matching removable USB or SD device is ejected. logicDisk should be a mount point with a
        /// trailing backslash, for example "E:\", as GetVolumeNameForVolumeMountPoint expects.
        /// </summary>
        internal static string Eject(string logicDisk)
        {
            if (string.IsNullOrEmpty(logicDisk))
            {
                return null;
            }

            IntPtr hDevInfo = IntPtr.Zero;
            string result = "Error";

            // Stays -1 when the volume name can't be resolved, so only a disk reporting -1 would
            // match below.
            int deviceNumber = -1;
            StringBuilder uniqueVolumeName = new StringBuilder(1024);
            // Resolves a drive such as "E:\" to the volume's unique name, which GetDeviceNumber
            // then opens to learn the disk number.
            bool ret = GetVolumeNameForVolumeMountPoint(logicDisk, uniqueVolumeName, uniqueVolumeName.Capacity);
            if (ret)
            {
                STORAGE_DEVICE_NUMBER ldn = GetDeviceNumber(uniqueVolumeName.ToString());
                deviceNumber = ldn.DeviceNumber;
            }

            Guid GUID_DEVINTERFACE_DISK = new Guid(EjectUtility.GUID_DEVINTERFACE_DISK);
            try
            {
                // Lists only present devices that expose the disk interface, so each memberIndex
                // below is one disk.
                hDevInfo = SetupDiGetClassDevs(ref GUID_DEVINTERFACE_DISK,
            0,
            IntPtr.Zero,
            DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);

                if (hDevInfo.ToInt64() == INVALID_HANDLE_VALUE)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                int devIndex = 0;
                uint requiredSize;

                // Walks interfaces by index until enumeration reports ERROR_NO_MORE_ITEMS, or
                // until an eject is attempted and either succeeds or is vetoed. Running out of
                // items leaves result as "Error".
                while (true)
                {
                    //open device interface.
                    SP_DEVICE_INTERFACE_DATA devInterfaceData = new SP_DEVICE_INTERFACE_DATA();
                    devInterfaceData.cbSize = (uint)Marshal.SizeOf(devInterfaceData);

                    if (!SetupDiEnumDeviceInterfaces(hDevInfo,
                        IntPtr.Zero,
                        ref GUID_DEVINTERFACE_DISK,
                        (uint)devIndex,
                        ref devInterfaceData))
                    {
                        int error = Marshal.GetLastWin32Error();
                        if (error == ERROR_NO_MORE_ITEMS)
                        {
                            break;
                        }
                        else
                        {
                            throw new Win32Exception(error);
                        }
                    }

                    //get the buffer size.
                    SP_DEVINFO_DATA da = new SP_DEVINFO_DATA();
                    // The device info structure is copied to unmanaged memory so the detail calls
                    // can fill in this interface's device instance. It is read back only after the
                    // second call.
                    IntPtr ptrDa = Marshal.AllocHGlobal(Marshal.SizeOf(da));
                    Marshal.StructureToPtr(da, ptrDa, true);
                    requiredSize = 0;
                    // This first call passes no buffer and only reports requiredSize, so
                    // ERROR_INSUFFICIENT_BUFFER is the expected failure here.
                    if (!SetupDiGetDeviceInterfaceDetail(hDevInfo,
                        ref devInterfaceData,
                        IntPtr.Zero,
                        0,
                        ref requiredSize,
                        ptrDa))
                    {
                        int error = Marshal.GetLastWin32Error();

                        if (error != ERROR_INSUFFICIENT_BUFFER)
                        {
                            throw new Win32Exception(error);
                        }
                    }

                    //allocate the buffer.
                    SP_DEVICE_INTERFACE_DETAIL_DATA didd = new SP_DEVICE_INTERFACE_DETAIL_DATA();
                    // cbSize must hold the native size of the detail header, not this struct's
                    // marshaled size. That is 8 in a 64-bit process because of alignment, and 4
                    // plus one character in a 32-bit process, for example 6 with 2-byte
                    // characters.
                    if (IntPtr.Size == 8) // for 64 bit operating systems
                        didd.cbSize = 8;
                    else // for 32 bit operating systems
                        didd.cbSize = 4 + Marshal.SystemDefaultCharSize;

                    // The buffer is at least the marshaled struct size, because PtrToStructure
                    // later reads the full 256-character field even when requiredSize is smaller.
                    IntPtr ptrDid = Marshal.AllocHGlobal(Math.Max((int)requiredSize, Marshal.SizeOf(didd)));
                    Marshal.StructureToPtr(didd, ptrDid, true);

                    //get the interface detail.
                    if (!SetupDiGetDeviceInterfaceDetail(hDevInfo,
                        ref devInterfaceData,
                        ptrDid,
                        requiredSize,
                        ref requiredSize,
                        ptrDa))
                    {
                        int error = Marshal.GetLastWin32Error();
                        if (error != ERROR_INSUFFICIENT_BUFFER)
                        {
                            throw new Win32Exception(error);
                        }
                    }

                    //get the device info.
                    da = (SP_DEVINFO_DATA)Marshal.PtrToStructure(ptrDa, typeof(SP_DEVINFO_DATA));
                    Marshal.FreeHGlobal(ptrDa);
                    //get the device path.
                    didd = (SP_DEVICE_INTERFACE_DETAIL_DATA)Marshal.PtrToStructure(ptrDid, typeof(SP_DEVICE_INTERFACE_DETAIL_DATA));
                    Marshal.FreeHGlobal(ptrDid);
                    string devicePath = didd.DevicePath;

                    //get the drive number.
                    STORAGE_DEVICE_NUMBER ldn = GetDeviceNumber(devicePath);
                    int deviceNo = ldn.DeviceNumber;

                    if (deviceNumber == deviceNo)
                    {
                        bool removable = false;
                        bool isUsbOrSD = false;
                        //get the capabilities of device interface.
                        DeviceCapabilities dc = (DeviceCapabilities)GetProperty(hDevInfo, da, SPDRP_CAPABILITIES, 0);
                        if ((dc & DeviceCapabilities.Removable) != 0)
                        {
                            removable = true;
                        }

                        string deviceClass = GetProperty(hDevInfo, da, SPDRP_CLASS, null);
                        // A missing class yields null, which counts as neither USB nor SDHost.
                        if (deviceClass == "USB" || deviceClass == "SDHost")
                        {
                            isUsbOrSD = true;
                        }

                        // Climbs the tree until both flags are set or CM_Get_Parent fails at the
                        // root. da moves only to an ancestor that is itself removable. For
                        // example, if the disk is removable but of another class and its parent is
                        // of class USB but not removable, the loop stops at the parent with da
                        // still on the disk.
                        if (!removable || !isUsbOrSD)
                        {
                            //get the parent
                            int devInst = da.devInst;
                            while (true)
                            {
                                int parentDevInst = 0;
                                int parentResult = CM_Get_Parent(ref parentDevInst, devInst, 0);
                                if (parentResult != 0)
                                {
                                    break;
                                }

                                StringBuilder devName = new StringBuilder(1024);
                                int deviceIdResult = CM_Get_Device_ID(parentDevInst, devName, devName.Capacity, 0);
                                if (deviceIdResult != 0)
                                {
                                    throw new Win32Exception(deviceIdResult);
                                }

                                SP_DEVINFO_DATA parent_da = new SP_DEVINFO_DATA();
                                parent_da.cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA));
                                // The parent is opened into the same info list so GetProperty can
                                // query it. Failure throws and aborts the search.
                                if (!SetupDiOpenDeviceInfo(hDevInfo, devName.ToString(), IntPtr.Zero, 0, parent_da))
                                {
                                    throw new Win32Exception(Marshal.GetLastWin32Error());
                                }

                                dc = (DeviceCapabilities)GetProperty(hDevInfo, parent_da, SPDRP_CAPABILITIES, 0);
                                if ((dc & DeviceCapabilities.Removable) != 0)
                                {
                                    removable = true;
                                    da = parent_da;
                                }

                                deviceClass = GetProperty(hDevInfo, parent_da, SPDRP_CLASS, null);
                                if (deviceClass == "USB" || deviceClass == "SDHost")
                                {
                                    isUsbOrSD = true;
                                }

                                if (removable && isUsbOrSD)
                                {
                                    break;
                                }
                                devInst = parentDevInst;
                            }
                        }

                        // An eject is attempted only when both flags hold; otherwise the loop
                        // moves on to the next disk index.
                        if (removable)
                        {
                            if (isUsbOrSD)
                            {
                                StringBuilder vetoName = new StringBuilder(1024);
                                PNP_VETO_TYPE vetoType;

                                // A nonzero configuration manager code is thrown and becomes the
                                // result message; otherwise vetoType decides the outcome.
                                int ejectResult = CM_Request_Device_Eject(da.devInst, out vetoType, vetoName, vetoName.Capacity, 0);
                                if (ejectResult != 0)
                                {
                                    throw new Win32Exception(ejectResult);
                                }

                                if (vetoType == PNP_VETO_TYPE.Ok)
                                {
                                    result = null;
                                    // result is already null, so the outcome of this second
                                    // request does not change the return value.
                                    ejectResult = CM_Request_Device_Eject_NoUi(da.devInst, IntPtr.Zero, null, 0, 0);
                                    break;
                                }
                                else
                                {
                                    result = vetoType.ToString();
                                    break;
                                }
                            }
                        }
                    }
                    devIndex++;
                }
            }
            catch (Exception ex)
            {
                // Any Win32 or marshaling failure becomes the returned message instead of
                // propagating to the caller.
                result = ex.Message;
            }
            finally
            {
                //be sure to free the memory of infolist, or CM_Request_Device_Eject will failed
                if (hDevInfo != IntPtr.Zero)
                {
                    SetupDiDestroyDeviceInfoList(hDevInfo);
                    hDevInfo = IntPtr.Zero;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads a string device property into a fixed 1024-byte buffer. It returns defaultValue
        /// when the call fails with ERROR_INVALID_DATA, which SetupAPI reports when the device
        /// lacks the property. Other errors, including a value too long for the buffer, throw
        /// Win32Exception.
        /// </summary>
        internal static string GetProperty(IntPtr deviceInfoSet, SP_DEVINFO_DATA devData, Int32 property, string defaultValue)
        {
            if (devData == null)
            {
                throw new ArgumentNullException("devData");
            }

            int propertyRegDataType = 0;
            int requiredSize = 0;
            const int propertyBufferSize = 1024;
            IntPtr propertyBuffer = Marshal.AllocHGlobal(propertyBufferSize);
            if (!SetupDiGetDeviceRegistryProperty(
                deviceInfoSet,
                devData,
                property,
                out propertyRegDataType,
                propertyBuffer,
                propertyBufferSize,
                out requiredSize))
            {
                int error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(propertyBuffer);
                if (error != ERROR_INVALID_DATA)
                {
                    throw new Win32Exception(error);
                }

                return defaultValue;
            }

            // Decoded with the platform default character set, matching the Auto charset of the
            // import.
            string toret = Marshal.PtrToStringAuto(propertyBuffer);
            Marshal.FreeHGlobal(propertyBuffer);
            return toret;
        }

        /// <summary>
        /// Same contract for an integer property, read from a buffer exactly one int wide. Eject
        /// uses it for the capability bits with a default of 0.
        /// </summary>
        internal static int GetProperty(IntPtr deviceInfoSet, SP_DEVINFO_DATA devData, Int32 property, int defaultValue)
        {
            if (devData == null)
            {
                throw new ArgumentNullException("devData");
            }

            int propertyRegDataType = 0;
            int requiredSize = 0;
            int propertyBufferSize = Marshal.SizeOf(typeof(int));
            IntPtr propertyBuffer = Marshal.AllocHGlobal(propertyBufferSize);
            if (!SetupDiGetDeviceRegistryProperty(
                deviceInfoSet,
                devData,
                property,
                out propertyRegDataType,
                propertyBuffer,
                propertyBufferSize,
                out requiredSize))
            {
                int error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(propertyBuffer);
                if (error != ERROR_INVALID_DATA)
                {
                    throw new Win32Exception(error);
                }

                return defaultValue;
            }

            int toret = (int)Marshal.PtrToStructure(propertyBuffer, typeof(int));
            Marshal.FreeHGlobal(propertyBuffer);
            return toret;
        }

        /// <summary>
        /// Opens the device with zero access rights, which is enough for this query without read or
        /// write access, and asks the storage driver for its type, device and partition numbers.
        /// The trailing backslash is trimmed because a volume name ending in one refers to its root
        /// directory rather than the device. Throws Win32Exception if the open fails, and returns
        /// an all-zero struct if the driver returns no bytes.
        /// </summary>
        internal static STORAGE_DEVICE_NUMBER GetDeviceNumber(string devicePath)
        {
            IntPtr hFile = EjectUtility.CreateFile(
                    devicePath.TrimEnd('\\'),
                    0,
                     0,
                     IntPtr.Zero,
                     EjectUtility.OPEN_EXISTING,
                     0,
                     IntPtr.Zero);

            if (hFile.ToInt32() == EjectUtility.INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            int bytesReturned;
            STORAGE_DEVICE_NUMBER ldn = new STORAGE_DEVICE_NUMBER();
            int size = Marshal.SizeOf(ldn);
            IntPtr lpOutBuffer = Marshal.AllocHGlobal(size);
            try
            {
                DeviceIoControl(hFile,
                IOCTL_STORAGE_GET_DEVICE_NUMBER,
                IntPtr.Zero,
                0,
                lpOutBuffer,
                size,
                out bytesReturned,
                IntPtr.Zero);
            }
            finally
            {
                // The handle is closed even if the control call throws. The output buffer is freed
                // only after it has been read.
                CloseHandle(hFile);
            }

            if (bytesReturned > 0)
            {
                ldn = (STORAGE_DEVICE_NUMBER)Marshal.PtrToStructure(lpOutBuffer, typeof(STORAGE_DEVICE_NUMBER));
            }

            Marshal.FreeHGlobal(lpOutBuffer);

            return ldn;
        }

        /// <summary>
        /// Same query for a drive given by letter. The \\.\ prefix turns "E:\" into "\\.\E:", the
        /// device path of that volume.
        /// </summary>
        internal static STORAGE_DEVICE_NUMBER GetDeviceNumber2(string devicePath)
        {
            IntPtr hFile = EjectUtility.CreateFile(
                    @"\\.\" + devicePath.TrimEnd('\\'),
                    0,
                     0,
                     IntPtr.Zero,
                     EjectUtility.OPEN_EXISTING,
                     0,
                     IntPtr.Zero);

            if (hFile.ToInt32() == EjectUtility.INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            int bytesReturned;
            STORAGE_DEVICE_NUMBER ldn = new STORAGE_DEVICE_NUMBER();
            int size = Marshal.SizeOf(ldn);
            IntPtr lpOutBuffer = Marshal.AllocHGlobal(size);
            try
            {
                DeviceIoControl(hFile,
                IOCTL_STORAGE_GET_DEVICE_NUMBER,
                IntPtr.Zero,
                0,
                lpOutBuffer,
                size,
                out bytesReturned,
                IntPtr.Zero);
            }
            finally
            {
                CloseHandle(hFile);
            }

            if (bytesReturned > 0)
            {
                ldn = (STORAGE_DEVICE_NUMBER)Marshal.PtrToStructure(lpOutBuffer, typeof(STORAGE_DEVICE_NUMBER));
            }

            Marshal.FreeHGlobal(lpOutBuffer);

            return ldn;
        }
    }
}
