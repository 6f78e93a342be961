/*
 * Keeps the application's settings under a versioned key in HKEY_LOCAL_MACHINE, manages a RunOnce
 * value under HKEY_CURRENT_USER that points at this executable, reads and writes power-setting
 * values, and prepares a working folder in the temp directory. Create must run first: it stores
 * the dashboard, builds the two versioned key paths and creates the key under Software if it is
 * missing. Init then picks whichever path exists and sets RegInstalledKey, which openSubKey and
 * openSubKeyToWrite need. Until then, the getters that go through openSubKey return their defaults
 * and the setters do nothing or return false.
 */
using System;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Threading;

namespace BelleTia
{
    /// <summary>
    /// This Helper class is used to read/witre Registry entries
    /// </summary>
    /// 
    public class CRegHelper
    {
        /// <summary>
        /// Folder name that Init appends to the temp path.
        /// </summary>
        private string RegApplication = "BelleTia";
        /// <summary>
        /// Value name under which the RunOnce entry is stored, read and deleted.
        /// </summary>
        private string RegApplicationUI = "BelleTia";
        /// <summary>
        /// Executable name appended to the stored InstallPath value in getRegRunOnceKey.
        /// </summary>
        public const string RegApplicationApp = "BelleTia.exe";

        /// <summary>
        /// Two candidate paths that Create builds from the application version; Init copies
        /// whichever exists into RegSelletorPath.
        /// </summary>
        private string RegSelletorPath_x86 = "";
        private string RegSelletorPath_x64 = "";
        private string RegSelletorPath;
        private string RegSSDUpdaterName = "";
        /// <summary>
        /// Root hive for the settings key. It stays null until Init finds one of the two paths, and
        /// while null openSubKey and openSubKeyToWrite return null.
        /// </summary>
        private RegistryKey RegInstalledKey;
        private const string RegInstallFolder = "InstallPath";
        public const string HKEY_SYSTEM_SECURE_BOOT = "SYSTEM\\CurrentControlSet\\Control\\SecureBoot\\State\\UEFISecureBootEnabled";

        /// <summary>
        /// Resources folder path, ending in a backslash; set by Init.
        /// </summary>
        private string m_strCurrentOutputDir;
        /// <summary>
        /// Install folder path in the temp directory, without a trailing backslash; set by Init.
        /// </summary>
        private string m_strInstallDir;
        Dashboard m_dashboard;

        public CRegHelper()
        {
        }

        /// <summary>
        /// Registry creation
        /// </summary>
        /// <returns>True or False</returns>
        public bool Create(Dashboard mainForm)
        {
            // Both candidate paths embed the application version; for example, version V gives the
            // subkey name "SSD Updater V". Returns true when the versioned subkey already existed
            // or was created, and false when Software cannot be opened or a creation returns null.
            m_dashboard = mainForm;
            RegistryKey rkMachine, rkSubKey;
            string strVersion = m_dashboard.getApplicationVersion();
            RegSelletorPath_x86 = "Software\\SelleTor\\SSD Updater " + strVersion;
            RegSelletorPath_x64 = "Software\\Wow6432Node\\SelleTor\\SSD Updater " + strVersion;
            RegSSDUpdaterName = "SSD Updater " + strVersion;
            
            rkMachine = Registry.LocalMachine.OpenSubKey("Software", true);
            if (rkMachine != null)
            {
                rkSubKey = rkMachine.OpenSubKey("SelleTor", true);
                if (rkSubKey == null)
                {
                    // The parent subkey is missing, so it is created first and the versioned
                    // subkey is added beneath it. The Software handle is no longer needed once the
                    // parent exists.
                    rkSubKey = rkMachine.CreateSubKey("SelleTor");
                    rkMachine.Close();
                    if (rkSubKey != null)
                    {
                        rkMachine = rkSubKey.CreateSubKey(RegSSDUpdaterName);
                        if (rkMachine != null)
                        {
                            rkMachine.Close();
                            rkSubKey.Close();
                            return true;
                        }
                    }
                }
                else
                {
                    rkMachine.Close();
                    // Opened read-only just to test whether the versioned subkey exists; it is
                    // created only when this returns null.
                    rkMachine = rkSubKey.OpenSubKey(RegSSDUpdaterName);
                    if (rkMachine == null)
                    {
                        rkMachine = rkSubKey.CreateSubKey(RegSSDUpdaterName);
                        if (rkMachine != null)
                        {
                            rkMachine.Close();
                            rkSubKey.Close();
                            return true;
                        }
                    } 
                    else
                    {
                        rkMachine.Close();
                        rkSubKey.Close();
                        return true;
                    }               
                }
            }
            return false;
        }

        #region Public
        /// <summary>
        /// Initializes the registry entries 
        /// </summary>
        /// <returns>True or False</returns>
        public Boolean Init()
        {
            // The plain Software path is tried before the Wow6432Node one. If neither exists, Init
            // returns false before creating any folder, leaving RegInstalledKey and both directory
            // paths unset.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(RegSelletorPath_x86, false);

            if (rk != null)
            {
                RegSelletorPath = RegSelletorPath_x86;
                RegInstalledKey = Registry.LocalMachine;
                rk.Close();
            }
            else
            {
                rk = Registry.LocalMachine.OpenSubKey(RegSelletorPath_x64, false);
                if (rk != null)
                {
                    RegSelletorPath = RegSelletorPath_x64;
                    RegInstalledKey = Registry.LocalMachine;
                    rk.Close();
                }
                else
                    return false;
            }

            string strTempPath;


            //get the temp directory path and name of the installation files folder
            strTempPath = System.IO.Path.GetTempPath();
            // GetTempPath already ends with a backslash, so the name is appended directly, e.g.
            // C:\Temp\ + BelleTia gives C:\Temp\BelleTia.
            m_strInstallDir = strTempPath + RegApplication;

            //Check if the folder exists or create one for the installation files
            if (System.IO.Directory.Exists(m_strInstallDir) == false)
            {
                System.IO.Directory.CreateDirectory(m_strInstallDir);
            }

            // Resources sits inside the install folder. The trailing backslash added after it is
            // created lets callers append a file name directly.
            m_strCurrentOutputDir = m_strInstallDir + "\\" + "Resources";

            //Check if the folder exists or create one for the Resources folder
            if (System.IO.Directory.Exists(m_strCurrentOutputDir) == false)
            {
                System.IO.Directory.CreateDirectory(m_strCurrentOutputDir);
            }

            m_strCurrentOutputDir += "\\";

            return true;
        }


        /// <summary>
        /// Both directory getters return null until Init has got past its registry check.
        /// </summary>
        public string GetOutputDirectory()
        {
            return m_strCurrentOutputDir;
        }

        public string GetInstallDirectory()
        {
            return m_strInstallDir;
        }

        #region Get/Update Registry Key values for RunOnce

        /// <summary>
        /// Get registry key value
        /// </summary>
        public string getRegRunOnceKey()
        {
            // Returns the RunOnce value stored under RegApplicationUI, or an empty string when the
            // RunOnce key or that value is absent.
            string strValue = "";
            
            string strProcessPath = "\"" + GetValueKey(RegInstallFolder) + RegApplicationApp + "\"";

            RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software", true).OpenSubKey("Microsoft", true).OpenSubKey("Windows", true)
                .OpenSubKey("CurrentVersion", true).OpenSubKey("RunOnce", true);
            if (rk == null)
            {
                return strValue;
            }

            object objreg = rk.GetValue(RegApplicationUI);

            if (objreg != null)
            {
                strValue = objreg.ToString();
            }

            rk.Close();

            return strValue;
        }

        /// <summary>
        /// Create registry key value
        /// </summary>
        public bool CreateRegRunOnceKey()
        {
            // The path is quoted so that a path containing spaces runs as one command. If RunOnce
            // is missing, it is created under CurrentVersion and reopened for writing. The outcome
            // is logged whether or not the value was written.
            string strProcessPath = "\"" + Application.ExecutablePath + "\"";
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software", true).OpenSubKey("Microsoft", true).OpenSubKey("Windows", true)
                .OpenSubKey("CurrentVersion", true).OpenSubKey("RunOnce", true);

            if (rk == null)
            {
                rk = Registry.CurrentUser.OpenSubKey("Software", true).OpenSubKey("Microsoft", true).OpenSubKey("Windows", true)
                    .OpenSubKey("CurrentVersion", true);
                rk.CreateSubKey("RunOnce").Close();
                rk.Close();
                rk = Registry.CurrentUser.OpenSubKey("Software", true).OpenSubKey("Microsoft", true).OpenSubKey("Windows", true)
                    .OpenSubKey("CurrentVersion", true).OpenSubKey("RunOnce", true);
            }

            if (rk != null)
            {
                Thread.Sleep(500);
                rk.SetValue(RegApplicationUI, strProcessPath, RegistryValueKind.String);
                rk.Close();
                m_dashboard.getLogFileInstance().LogFile("Create RunOnce key: " + strProcessPath);
                return true;
            }
            else
            {
                m_dashboard.getLogFileInstance().LogFile("Failed to create RunOnce key: " + strProcessPath);
                return false;
            }
        }

        /// <summary>
        /// Delete the registry key value
        /// </summary>
        public void DeleteRegRunOnceKey()
        {
            // The value is checked first because DeleteValue with one argument throws when the
            // value is missing. A missing RunOnce key is ignored.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software", true).OpenSubKey("Microsoft", true).OpenSubKey("Windows", true)
                .OpenSubKey("CurrentVersion", true).OpenSubKey("RunOnce", true);

            if (rk != null)
            {
                if (rk.GetValue(RegApplicationUI) != null)
                {
                    rk.DeleteValue(RegApplicationUI);
                }
                rk.Close();
            }
        }

        #endregion



        /// <summary>
        /// Open registry key to read
        /// </summary>
        /// <returns>Registry key</returns>
        private RegistryKey openSubKey()
        {
            // Opens the settings key read-only under the hive chosen by Init. Returns null before
            // Init or when opening throws, logging the message only if the dashboard has been set.
            // The caller must close the returned key.
            try
            {
                if (RegInstalledKey != null)
                    return RegInstalledKey.OpenSubKey(RegSelletorPath);
                else
                    return null;
            }
            catch (Exception e)
            {
                if (m_dashboard != null)
                    m_dashboard.getDebugPrintInstance().print("openSubKey: Exception: " + e.Message);

                return null;
            }
        }

        /// <summary>
        /// Open registry key to write
        /// </summary>
        /// <returns>Registry key</returns>
        public RegistryKey openSubKeyToWrite()
        {
            // Writable counterpart of openSubKey with the same null rules; every caller here
            // closes the key after one operation.
            try
            {
                if (RegInstalledKey != null)
                    return RegInstalledKey.OpenSubKey(RegSelletorPath, true);
                else
                    return null;
            }
            catch (Exception e)
            {
                if (m_dashboard != null)
                    m_dashboard.getDebugPrintInstance().print("openSubKey: Exception: " + e.Message);
                return null;
            }
        }


        /// <summary>
        /// Set value
        /// </summary>
        /// <param name="name">key name</param>
        /// <param name="value">key value</param>
        public bool SetValueKey(string name, string value)
        {
            // Writes a string value, then reads it back through GetValueKey. Returns true only
            // when the read-back text equals the written text. A key that cannot be opened, or a
            // mismatch, is logged and gives false; shutdownNow uses this result to decide whether
            // to retry.
            RegistryKey rk = openSubKeyToWrite();

            if (rk == null)
            {
                m_dashboard.getLogFileInstance().LogFile("Failed to open to registry key. keyname=" + name + " keyvalue=" + value);
                return false;
            }

            rk.SetValue(name, value, RegistryValueKind.String);
            rk.Close();

            if (GetValueKey(name) == value)
                return true;

            m_dashboard.getLogFileInstance().LogFile("Failed writing to registry. keyname=" + name + " keyvalue=" + value);
            return false;
        }

        /// <summary>
        /// Set value
        /// </summary>
        /// <param name="name">key name</param>
        /// <param name="value">key value</param>
        public void SetIntValueKey(string name, int value)
        {

            // Writes a DWORD. Unlike SetValueKey, it does not verify the write and returns
            // silently when the key cannot be opened.
            RegistryKey rk = openSubKeyToWrite();

            if (rk == null)
            {
                return;
            }

            rk.SetValue(name, value, RegistryValueKind.DWord);
            rk.Close();

            if (m_dashboard != null)
                m_dashboard.getDebugPrintInstance().print("SetValueKey: name=" + name + " value=" + value);
        }

        /// <summary>
        /// Get value
        /// </summary>
        /// <param name="name">key name</param>
        /// <returns>value</returns>
        public string GetValueKey(string name)
        {
            // Returns the value's text through ToString, so a DWORD comes back as decimal digits;
            // for example, 5 gives "5". A missing key or value gives an empty string.
            RegistryKey rk;
            String strValue = String.Empty;

            rk = openSubKey();
            if (rk == null)
            {
                return strValue;
            }

            object objreg = rk.GetValue(name);
            if (objreg == null)
            {
                rk.Close();
                return strValue;
            }
            else
            {
                strValue = objreg.ToString();
            }

            rk.Close();

            if (m_dashboard != null)
                m_dashboard.getDebugPrintInstance().print("GetValueKey: name=" + name + " value=" + strValue);

            return strValue;
        }

        /// <summary>
        /// Reads from an absolute path under HKEY_LOCAL_MACHINE rather than the settings key, so it
        /// does not depend on Init. A missing path or value gives an empty string.
        /// </summary>
        public string GetStringValueKey(string location, string name)
        {
            RegistryKey rk;
            String strValue = String.Empty;

            rk = Registry.LocalMachine.OpenSubKey(location);
            if (rk == null)
            {
                return strValue;
            }

            object objreg = rk.GetValue(name);
            if (objreg == null)
            {
                rk.Close();
                return strValue;
            }
            else
            {
                strValue = objreg.ToString();
            }

            rk.Close();

            if (m_dashboard != null)
                m_dashboard.getDebugPrintInstance().print("GetStringValueKey: name=" + name + " value=" + strValue);

            return strValue;
        }

        /// <summary>
        /// Get value
        /// </summary>
        /// <param name="name">key name</param>
        /// <returns>value</returns>
        public int GetIntValueKey(string name)
        {
            // A missing key or value gives 0, which a caller cannot tell apart from a stored 0.
            // Convert.ToInt32 also accepts a numeric string value and throws on a non-numeric one.
            RegistryKey rk;
            int nValue = 0;

            rk = openSubKey();
            if (rk == null)
            {
                return nValue;
            }

            object objreg = rk.GetValue(name);

            if (objreg == null)
            {
                rk.Close();
                return nValue;
            }
            else
            {
                nValue = Convert.ToInt32(objreg);
            }

            rk.Close();

            return nValue;
        }

        /// <summary>
        /// True only when the Attributes value under this power-settings key converts to exactly 2.
        /// A missing final key, a missing value or any other number gives false.
        /// </summary>
        public bool IsAHCIOn()
        {
            RegistryKey rk;
            int nValue = 0;

            // DWORD Attributes = 0x00000002 in the Key HKLM \ SYSTEM \ CurrentControlSet \ Control \ Power \ PowerSettings \ 0012EE47-9041-4b5d-9B77-535FBA8B1442 \ 0B2D69D7-A2A1-449C-9680-F91C70521C60
            rk = Registry.LocalMachine.OpenSubKey("SYSTEM").
                OpenSubKey("CurrentControlSet").
                OpenSubKey("Control").
                OpenSubKey("Power").
                OpenSubKey("PowerSettings").
                OpenSubKey("0012ee47-9041-4b5d-9b77-535fba8b1442").
                OpenSubKey("0b2d69d7-a2a1-449c-9680-f91c70521c60");
            if (rk == null)
            {
                return false;
            }

            object objreg = rk.GetValue("Attributes");

            if (objreg == null)
            {
                rk.Close();
                return false;
            }
            else
            {
                nValue = Convert.ToInt32(objreg);
            }

            rk.Close();

            if (nValue == 2)
                return true;

            return false;
        }

        /// <summary>
        /// Returns ACSettingIndex for the given power-scheme GUID, or -1 when the final key or the
        /// value is missing. A missing intermediate key makes the next chained OpenSubKey call
        /// throw, and the catch turns that into -1 as well.
        /// </summary>
        public int getAcSettingIndex(string strGUID)
        {
            RegistryKey rk;
            int nValue = -1;

            string strRegValue = "ACSettingIndex";

            //Are we in SLEEP (S3) MODE: 1
            //Are we in HIBERNATE (S4) MODE: 0
            // DWORD ACSettingIndex in the Key HKLM \ SYSTEM \ CurrentControlSet \ Control \ Power \ User \ PowerSchemes \GUID \ 0012EE47-9041-4b5d-9B77-535FBA8B1442 \ 0B2D69D7-A2A1-449C-9680-F91C70521C60
            try
            {
                rk = Registry.LocalMachine.OpenSubKey("SYSTEM").
                    OpenSubKey("CurrentControlSet").
                    OpenSubKey("Control").
                    OpenSubKey("Power").
                    OpenSubKey("User").
                    OpenSubKey("PowerSchemes").
                    OpenSubKey(strGUID).
                    OpenSubKey("0012ee47-9041-4b5d-9b77-535fba8b1442").
                    OpenSubKey("0b2d69d7-a2a1-449c-9680-f91c70521c60");

                if (rk == null)
                {
                    return (nValue);
                }

                object objreg = rk.GetValue(strRegValue);

                if (objreg == null)
                {
                    rk.Close();
                    return (nValue);
                }
                else
                {
                    nValue = Convert.ToInt32(objreg);
                }

                rk.Close();

                return nValue;
            }
            catch (Exception)
            {
                return nValue;
            }
        }

        /// <summary>
        /// Writes ACSettingIndex as a DWORD for the given scheme, opening every key on the path as
        /// writable. A missing key or any exception is swallowed, so the caller gets no signal of
        /// failure.
        /// </summary>
        public void setAcSettingIndex(string strGUID, int value)
        {
            RegistryKey rk;

            string strRegValue = "ACSettingIndex";

            //Are we in SLEEP (S3) MODE: 1
            //Are we in HIBERNATE (S4) MODE: 0
            // DWORD ACSettingIndex in the Key HKLM \ SYSTEM \ CurrentControlSet \ Control \ Power \ User \ PowerSchemes \GUID \ 0012EE47-9041-4b5d-9B77-535FBA8B1442 \ 0B2D69D7-A2A1-449C-9680-F91C70521C60
            try
            {

                rk = Registry.LocalMachine.OpenSubKey("SYSTEM", true).
                    OpenSubKey("CurrentControlSet", true).
                    OpenSubKey("Control", true).
                    OpenSubKey("Power", true).
                    OpenSubKey("User", true).
                    OpenSubKey("PowerSchemes", true).
                    OpenSubKey(strGUID, true).
                    OpenSubKey("0012ee47-9041-4b5d-9b77-535fba8b1442", true).
                    OpenSubKey("0b2d69d7-a2a1-449c-9680-f91c70521c60", true);
                if (rk == null)
                {
                    return;
                }

                rk.SetValue(strRegValue, value, RegistryValueKind.DWord);

                rk.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the bool as a DWORD, which the registry API converts to 1 for true and 0 for
        /// false. GetBoolValueKey reads it back by comparing the text with "1".
        /// </summary>
        public void SetBoolValueKey(string name, bool value)
        {
            if (m_dashboard != null)
                m_dashboard.getDebugPrintInstance().print("SetBoolValueKey: name=" + name + " value=" + value);

            RegistryKey rk = openSubKeyToWrite();
            if (rk != null)
            {
                rk.SetValue(name, value, RegistryValueKind.DWord);
                rk.Close();
            }
        }

        /// <summary>
        /// Get value
        /// </summary>
        /// <param name="name">key name</param>
        /// <returns>value</returns>
        public bool GetBoolValueKey(string name)
        {
            // Only a value whose text is exactly "1" is true; for example, 2, "true" or a missing
            // value all give false.
            RegistryKey rk = openSubKey();
            if (rk == null)
            {
                return false;
            }

            object objreg = rk.GetValue(name);
            rk.Close();

            if (objreg == null)
            {
                return false;
            }

            if (m_dashboard != null)
                m_dashboard.getDebugPrintInstance().print("GetBoolValueKey: name=" + name + " value=" + objreg.ToString());

            if (objreg.ToString() == "1")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Check if the registry key exists
        /// </summary>
        /// <returns>True or False</returns>
        public bool IsKeyExist(string name)
        {
            // Checks for a named value inside the settings key, not for a subkey; returns false
            // before Init.
            RegistryKey rk = openSubKey();
            if (rk == null)
            {
                return false;
            }

            object objreg = rk.GetValue(name);
            rk.Close();

            if (objreg == null)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Delete key
        /// </summary>
        /// <param name="name">key name</param>
        public void DeleteKey(string name)
        {
            // Deletes a value from the settings key. A missing value makes DeleteValue throw, and
            // the exception is caught and logged here.
            try
            {
                RegistryKey rk = openSubKeyToWrite();
                if (rk != null)
                {
                    rk.DeleteValue(name);
                    rk.Close();
                }
            }
            catch (Exception e)
            {
                m_dashboard.getDebugPrintInstance().print("DeleteKey: Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Returns the first value name, in the order GetValueNames lists them, that contains the
        /// given text as a case-sensitive substring; for example, "fw" matches "old_fw_ver". An
        /// empty result means no match, no key or an exception.
        /// </summary>
        public string GetKeyFromPartialName(string name)
        {
            try
            {
                RegistryKey rk = openSubKey();
                if (rk == null)
                {
                    return "";
                }

                string[] arrayValues = rk.GetValueNames();

                foreach (string valueName in arrayValues)
                {
                    if (valueName.Contains(name))
                    {
                        rk.Close();
                        return valueName;
                    }
                }
                rk.Close();
            }
            catch (Exception e)
            {
                m_dashboard.getDebugPrintInstance().print("GetKeyName: Exception: " + e.Message);
                return "";
            }
            return "";
        }
        #endregion
    }
}
