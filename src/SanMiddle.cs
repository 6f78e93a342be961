/*
 * Wraps a native library exposed through NativeMethods, forwarding nearly every call unchanged and
 * returning the native status codes as they come. Open must run first: it adds the install
 * directory to the DLL search path and then opens the native layer. Many calls, such as
 * GetDiskInfo, GetHealthStatus and Sanitize, take no device argument, so what they act on is
 * decided inside the native code, which SelectDevicebyDriveNum and UnselectDevice also drive. Only
 * a few methods change results on the managed side: FirmwareUpdateCheck, IsDriveSED,
 * IsActivatedSecurityDrive and GetInternalFWVersion turn status codes into bools, and
 * GetInternalFWVersion also reorders the version string.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace BelleTia
{ 
    public class SanMiddle
    {
        public int Open(string strInstalledPath, string serverURL, string company)
        {
            // Stays 0 when the native call throws, for example if the library or entry point
            // cannot be loaded, so the catch returns 0 rather than letting the exception reach the
            // caller.
            int iReturn = 0;
            // SetDllDirectory must run before the first native call so that the library and its
            // dependencies resolve from the install path. Its own result is ignored.
            NativeMethods.SetDllDirectory(strInstalledPath);
            try
            {
                iReturn = NativeMethods.OpenMiddelLayer(strInstalledPath, serverURL, company);
                return iReturn;
            }
            catch (Exception)
            {
                return iReturn;
            }
        }

        public void Close()
        {
            NativeMethods.CloseMiddelLayer();
        }

        public void ShowDebugLog(byte flag)
        {
            NativeMethods.ShowDebugLog(flag);
        }

        public int GetSystemInformation(ref NativeMethods.SysInfo si)
        {
            return NativeMethods.GetSystemInformation(ref si);
        }

        public int UpdateSmartXml()
        {
            return NativeMethods.UpdateSmartXml();
        }

        public int Scan()
        {
            return NativeMethods.DeviceScan();
        }

        public NativeMethods.device_list GetDeviceInfo(int index)
        {
            // The native call returns a pointer, and PtrToStructure copies the data at it into a
            // managed device_list value.
            return (NativeMethods.device_list)Marshal.PtrToStructure(NativeMethods.GetDeviceInfo(index), typeof(NativeMethods.device_list));
        }

        public int SelectDevicebyDriveNum(int devType, int driveNum)
        {
            return NativeMethods.SelectDevicebyDriveNum(devType, driveNum);
        }

        public void UnselectDevice()
        {
            NativeMethods.UnselectDevice();
        }

        public int GetDiskInfo(ref NativeMethods.DiskInfo diskInfo)
        {
            return NativeMethods.GetDiskInfo(ref diskInfo);
        }

        public double GetLifePercentage()
        {
            return NativeMethods.GetLifePercentage();
        }

        public int GetHealthStatus()
        {
            return NativeMethods.GetHealthStatus();
        }

        public double GetTemperature()
        {
            return NativeMethods.GetTemperature();
        }

        public int GetUSBDrives(ref NativeMethods.USBDriveList USBdrives)
        {
            return NativeMethods.GetUSBDrives(ref USBdrives);
        }

        public bool FirmwareUpdateCheck(ref string strNewVersion, ref string strReleaseNotes)
        {
            // The capacities 10 and 240 are the buffer sizes the native side writes the version
            // and release notes into.
            StringBuilder newVersion = new StringBuilder(10);
            StringBuilder releaseNote = new StringBuilder(240);
            int err = NativeMethods.FirmwareUpdateCheck(newVersion, releaseNote);
            // Both out strings are set from the buffers whatever the status, so callers get text
            // even when false is returned.
            strNewVersion = newVersion.ToString();
            strReleaseNotes = releaseNote.ToString();
            // Only a status of exactly 1 means an update is available. Zero and every other code,
            // including failures, give false.
            if (err == 1)
            {
                //return true when FW update available
                return true;
            }
            return false;
        }

        /// <summary>
        /// The callback is marshaled as a function pointer that does not keep the delegate alive,
        /// so the caller must keep it referenced for as long as the native side may invoke it.
        /// DownloadFirmware and SmartSelfTest follow the same rule.
        /// </summary>
        public int UpdateFirmwareInWindows(string fwPath,NativeMethods.ExProgressCallback callback)
        {
            return NativeMethods.UpdateFirmwareInWindows(fwPath, callback);
        }

        public int DownloadFirmware(string destPath, NativeMethods.ExProgressCallback callback)
        {
            return NativeMethods.DownloadFirmware(destPath, callback);
        }

        public int CreateISOImage(string isoFile, string fwPath)
        {
            return NativeMethods.CreateISOImage(isoFile, fwPath);
        }


        public int CreateUSBBootFFU(int iDriveNumber, string fwPath)
        {
            return NativeMethods.CreateUSBBootFFU(iDriveNumber, fwPath);
        }

        /// <summary>
        /// uuid is passed as a writable buffer whose capacity is set by the caller.
        /// </summary>
        public int UpdateFirmwareMediaLess(string fwPath, StringBuilder uuid)
        {
            return NativeMethods.UpdateFirmwareMediaLess(fwPath, uuid);
        }
        public bool IsFFUSupport(NativeMethods.FFU_MTHOOD_TYPE method)
        {
            return NativeMethods.IsFFUSupport(method);
        }

        public int GenerateReport(string reportFile)
        {
            return NativeMethods.GenerateReport(reportFile);
        }

        public int GenerateMSINFOReport(string reportFile)
        {
            return NativeMethods.GenerateMSINFOReport(reportFile);
        }

        public bool IsSupportSecureErase()
        {
            return NativeMethods.IsSupportSecureErase();
        }

        public NativeMethods.SECURE_ERASE_STATUS GetSecurityEraseStatus()
        {
            return NativeMethods.GetSecurityEraseStatus();
        }

        public int SecureErase(int flag, string sePassword, int isUserPassword)
        {
            return NativeMethods.SecureErase(flag, sePassword, isUserPassword);
        }

        public bool IsSupportSanitize()
        {
            return NativeMethods.IsSupportSanitize();
        }

        public int Sanitize()
        {
            return NativeMethods.Sanitize();
        }

        public int PSIDRevert(string psidLabel)
        {
            return NativeMethods.PSIDRevert(psidLabel);
        }

        public int CreateUSBBootSanitize(int iDriveNumber)
        {
            return NativeMethods.CreateUSBBootSanitize(iDriveNumber);
        }

        public int CreateUSBBootSE(int iDriveNumber)
        {
            return NativeMethods.CreateUSBBootSE(iDriveNumber);
        }

        public int CreateUSBBootPSID(int iDriveNumber)
        {
            return NativeMethods.CreateUSBBootPSID(iDriveNumber);
        }

        public int UpdateDeviceMapping()
        {
            return NativeMethods.UpdateDeviceMapping();

        }

        public int GetDeviceMappingInfo(string model, ref NativeMethods.MappingInfo info)
        {
            return NativeMethods.GetDeviceMappingInfo(model, ref info);
        }

        public int GetNewFeature(StringBuilder info)
        {
            return NativeMethods.GetNewFeature(info);
        }

        public int GetSMARTInfo(ref NativeMethods.SMARTAttributeInfo info)
        {
            return NativeMethods.GetSMARTInfo(ref info);
        }

        public int SmartSelfTest(int flag, NativeMethods.ExProgressCallback callback)
        {
            return NativeMethods.SmartSelfTest(flag, callback);
        }

        public bool IsDriveSED()
        {
            // A drive counts as self-encrypting if either native check returns exactly 1. Any
            // other value from both checks gives false.
            if (NativeMethods.IsSupportTCG() == 1 || NativeMethods.IsSupporteDrive() == 1)
                return true;
            return false;
        }

        public bool IsActivatedSecurityDrive()
        {
            // As above, only a native result of exactly 1 maps to true.
            if (NativeMethods.IsActivatedSecurityDrive() == 1)
                return true;
            return false;
        }

        public int RemoveMediaLess(string UUID)
        {
            return NativeMethods.RemoveMediaLess(UUID);
        }

        public int OpenPerfMonitor()
        {
            return NativeMethods.OpenPerfMonitor();
        }

        public void ClosePerfMonitor()
        {
            NativeMethods.ClosePerfMonitor();
        }

        public int GetPerfMonitorData(ref NativeMethods.PerfMonitorData monitorStruct)
        {
            return NativeMethods.GetPerfMonitorData(ref monitorStruct);
        }

        public int IsSystemDrive()
        {
            return NativeMethods.IsSystemDrive();
        }

        public int IsWllEnabled()
        {
            return NativeMethods.CheckWllLog();
        }
        private string convertInternalFw(string internal_fw)
        {
            // Swaps each adjacent pair among the first eight characters, so "12345678" becomes
            // "21436587". Characters past the eighth are dropped, and a string shorter than eight
            // throws IndexOutOfRangeException.
            return internal_fw[1].ToString() + internal_fw[0].ToString() + internal_fw[3].ToString() + internal_fw[2].ToString() +
                internal_fw[5].ToString() + internal_fw[4].ToString() + internal_fw[7].ToString() + internal_fw[6].ToString();
        }
        public bool GetInternalFWVersion(ref string strInternVersion)
        {
            // Capacity 10 bounds what the native side may write.
            StringBuilder internVersion = new StringBuilder(10);
            int err = NativeMethods.GetInternalFWVersion(internVersion);
            // On any status other than 1, strInternVersion keeps its incoming value and false is
            // returned.
            if (err == 1)
            {
                strInternVersion = internVersion.ToString();
                // An empty result is returned as is. Any non-empty result goes through
                // convertInternalFw, so it needs at least eight characters.
                if (!string.IsNullOrEmpty(strInternVersion))
                {
                    strInternVersion = convertInternalFw(strInternVersion);
                }
                return true;
            }
            return false;
        }
    }
}
