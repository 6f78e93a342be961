using System;
using System.Text;
using System.Runtime.InteropServices;

namespace BelleTia
{
    /// <summary>
    /// P/Invoke declarations of the SSD layer SanMiddle.dll, which SanMiddle wraps, and of the
    /// kernel32 function that points the DLL search at the install folder.
    /// </summary>
    public static class NativeMethods
    {
        const string SanMiddleDll = "SanMiddle.dll";

        //! result - status, percent - percent completed
        public delegate void ExProgressCallback(int result, int percent);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct IDENTIFY_INFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 41)]
            public string Model_Name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string Serial_Num;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string FW_Rev;
            //! capacity in bytes
            public ulong Capacity;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct device_list
        {
            public int devType;
            public int driveNum;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string port;
            public IDENTIFY_INFO idInfo;
        }

        public struct SysInfo { }
        public struct DiskInfo { }
        public struct USBDriveList { }
        public struct MappingInfo { }
        public struct SMARTAttributeInfo { }
        public struct PerfMonitorData { }
        public enum FFU_MTHOOD_TYPE { }
        public enum SECURE_ERASE_STATUS { }

        [DllImport("kernel32", SetLastError = true)]
        public static extern bool SetDllDirectory(string lpPathName);

        [DllImport(SanMiddleDll)] public static extern int OpenMiddelLayer(string installedPath, string serverURL, string company);
        [DllImport(SanMiddleDll)] public static extern void CloseMiddelLayer();
        [DllImport(SanMiddleDll)] public static extern void ShowDebugLog(byte flag);
        [DllImport(SanMiddleDll)] public static extern int GetSystemInformation(ref SysInfo si);
        [DllImport(SanMiddleDll)] public static extern int UpdateSmartXml();
        [DllImport(SanMiddleDll)] public static extern int DeviceScan();
        [DllImport(SanMiddleDll)] public static extern IntPtr GetDeviceInfo(int index);
        [DllImport(SanMiddleDll)] public static extern int SelectDevicebyDriveNum(int devType, int driveNum);
        [DllImport(SanMiddleDll)] public static extern void UnselectDevice();
        [DllImport(SanMiddleDll)] public static extern int GetDiskInfo(ref DiskInfo diskInfo);
        [DllImport(SanMiddleDll)] public static extern double GetLifePercentage();
        [DllImport(SanMiddleDll)] public static extern int GetHealthStatus();
        [DllImport(SanMiddleDll)] public static extern double GetTemperature();
        [DllImport(SanMiddleDll)] public static extern int GetUSBDrives(ref USBDriveList usbDrives);
        [DllImport(SanMiddleDll)] public static extern int FirmwareUpdateCheck(StringBuilder newVersion, StringBuilder releaseNote);
        [DllImport(SanMiddleDll)] public static extern int UpdateFirmwareInWindows(string fwPath, ExProgressCallback callback);
        [DllImport(SanMiddleDll)] public static extern int DownloadFirmware(string destPath, ExProgressCallback callback);
        [DllImport(SanMiddleDll)] public static extern int CreateISOImage(string isoFile, string fwPath);
        [DllImport(SanMiddleDll)] public static extern int CreateUSBBootFFU(int driveNumber, string fwPath);
        [DllImport(SanMiddleDll)] public static extern int UpdateFirmwareMediaLess(string fwPath, StringBuilder uuid);
        [DllImport(SanMiddleDll)] public static extern bool IsFFUSupport(FFU_MTHOOD_TYPE method);
        [DllImport(SanMiddleDll)] public static extern int GenerateReport(string reportFile);
        [DllImport(SanMiddleDll)] public static extern int GenerateMSINFOReport(string reportFile);
        [DllImport(SanMiddleDll)] public static extern bool IsSupportSecureErase();
        [DllImport(SanMiddleDll)] public static extern SECURE_ERASE_STATUS GetSecurityEraseStatus();
        [DllImport(SanMiddleDll)] public static extern int SecureErase(int flag, string sePassword, int isUserPassword);
        [DllImport(SanMiddleDll)] public static extern bool IsSupportSanitize();
        [DllImport(SanMiddleDll)] public static extern int Sanitize();
        [DllImport(SanMiddleDll)] public static extern int PSIDRevert(string psidLabel);
        [DllImport(SanMiddleDll)] public static extern int CreateUSBBootSanitize(int driveNumber);
        [DllImport(SanMiddleDll)] public static extern int CreateUSBBootSE(int driveNumber);
        [DllImport(SanMiddleDll)] public static extern int CreateUSBBootPSID(int driveNumber);
        [DllImport(SanMiddleDll)] public static extern int UpdateDeviceMapping();
        [DllImport(SanMiddleDll)] public static extern int GetDeviceMappingInfo(string model, ref MappingInfo info);
        [DllImport(SanMiddleDll)] public static extern int GetNewFeature(StringBuilder info);
        [DllImport(SanMiddleDll)] public static extern int GetSMARTInfo(ref SMARTAttributeInfo info);
        [DllImport(SanMiddleDll)] public static extern int SmartSelfTest(int flag, ExProgressCallback callback);
        [DllImport(SanMiddleDll)] public static extern int IsSupportTCG();
        [DllImport(SanMiddleDll)] public static extern int IsSupporteDrive();
        [DllImport(SanMiddleDll)] public static extern int IsActivatedSecurityDrive();
        [DllImport(SanMiddleDll)] public static extern int RemoveMediaLess(string uuid);
        [DllImport(SanMiddleDll)] public static extern int OpenPerfMonitor();
        [DllImport(SanMiddleDll)] public static extern void ClosePerfMonitor();
        [DllImport(SanMiddleDll)] public static extern int GetPerfMonitorData(ref PerfMonitorData monitorStruct);
        [DllImport(SanMiddleDll)] public static extern int IsSystemDrive();
        [DllImport(SanMiddleDll)] public static extern int CheckWllLog();
        [DllImport(SanMiddleDll)] public static extern int GetInternalFWVersion(StringBuilder internVersion);
    }
}
