using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace BelleTia
{
    /// <summary>
    /// The updater's window: it finds the supported SSD, flashes the embedded firmware image onto it
    /// and, started again after the restart, tells whether the new firmware took.
    /// </summary>
    public partial class Dashboard : Form
    {
        public enum UPDATER_STATUS
        {
            NO_DEVICE_FOUND,
            DEVICE_FOUND,
            ERROR_FFU,
            ERROR_AFTER_FFU,
            MULTIPLE_DEVICE_FOUND,
            IN_PROGRESS,
            SUCCESS,
            DEVICE_FOUND_WLL_ENABLED
        }

        /// <summary>
        /// A scanned drive that the embedded firmware image is for.
        /// </summary>
        public class Device
        {
            public NativeMethods.device_list dl;
        }

        //! The model that the embedded firmware image is for, and the revision that the image brings
        const string m_supported_model = "S100";
        const string m_new_fw = "S1FW0200";

        public string m_new_fluf = "S100_FW.fluf";
        public string m_reg_fw_update = "FWUpdate";
        public string m_reg_device_sn = "DeviceSN";
        public string m_orig_fw = "";
        public UPDATER_STATUS m_updater_status;
        //! The status that the scan gave, shown after the write filter warning
        UPDATER_STATUS m_scan_status;
        public int m_selected_device = -1;
        public int m_iTotalSupported;

        List<Device> m_device_list = new List<Device>();
        CodeHelper m_codeHelper = new CodeHelper();
        CRegHelper m_regHelper = new CRegHelper();
        CLogFile m_logFile = new CLogFile();
        SanMiddle m_sanMiddle = new SanMiddle();
        CDisplay m_display = new CDisplay();
        CFirmwareUpdate m_firmwareUpdate = new CFirmwareUpdate();
        CDebugPrint m_debugPrint = new CDebugPrint();

        public Dashboard()
        {
            InitializeComponent();

            m_debugPrint.init(m_codeHelper);
            m_regHelper.Create(this);
            // Init sets the install directory that the log file needs.
            m_regHelper.Init();
            m_logFile.init(this);
            m_codeHelper.init(this);
            m_display.init(this);
            m_firmwareUpdate.init(this);
            m_codeHelper.m_bDebug = m_regHelper.GetBoolValueKey("Debug");

            m_codeHelper.extractResources();
            m_sanMiddle.Open(m_regHelper.GetInstallDirectory(), m_codeHelper.getServerURL(), "SelleTor");
            // Called once Open has pointed the DLL search at the install directory.
            if (m_codeHelper.m_bDebug)
                m_sanMiddle.ShowDebugLog(1);

            m_scan_status = scan();
            m_logFile.LogFile("Scan: " + m_scan_status);
            m_updater_status = m_scan_status;
            if (m_iTotalSupported > 0 && m_sanMiddle.IsWllEnabled() == 1)
                m_updater_status = UPDATER_STATUS.DEVICE_FOUND_WLL_ENABLED;
            m_display.show(m_updater_status);
        }

        UPDATER_STATUS scan()
        {
            int count = m_sanMiddle.Scan();
            for (int i = 0; i < count; i++)
            {
                NativeMethods.device_list dl = m_sanMiddle.GetDeviceInfo(i);
                if (dl.idInfo.Model_Name.Contains(m_supported_model))
                    m_device_list.Add(new Device { dl = dl });
            }
            m_iTotalSupported = m_device_list.Count;

            // Started again after an update: the recorded drive tells whether the new firmware took.
            if (m_regHelper.IsKeyExist(m_reg_fw_update))
            {
                m_orig_fw = m_regHelper.GetValueKey(m_reg_fw_update);
                string serial = m_regHelper.GetValueKey(m_reg_device_sn);
                m_regHelper.DeleteKey(m_reg_fw_update);
                m_regHelper.DeleteKey(m_reg_device_sn);
                m_regHelper.DeleteRegRunOnceKey();

                int index = m_device_list.FindIndex(d => d.dl.idInfo.Serial_Num == serial);
                if (index < 0)
                    return UPDATER_STATUS.NO_DEVICE_FOUND;
                selectDevice(index);
                if (m_device_list[index].dl.idInfo.FW_Rev != m_orig_fw)
                    return UPDATER_STATUS.SUCCESS;
                return UPDATER_STATUS.ERROR_AFTER_FFU;
            }

            if (m_iTotalSupported == 0)
                return UPDATER_STATUS.NO_DEVICE_FOUND;
            if (m_iTotalSupported > 1)
                return UPDATER_STATUS.MULTIPLE_DEVICE_FOUND;
            selectDevice(0);
            m_orig_fw = m_device_list[0].dl.idInfo.FW_Rev;
            return UPDATER_STATUS.DEVICE_FOUND;
        }

        void selectDevice(int index)
        {
            m_selected_device = index;
            m_sanMiddle.SelectDevicebyDriveNum(m_device_list[index].dl.devType, m_device_list[index].dl.driveNum);
        }

        /// <summary>
        /// The resource text, filled with the selected drive's model, capacity in GB and port, or,
        /// with none selected, with the supported model and the revision that the image brings.
        /// </summary>
        public string getText(string key)
        {
            string text = Properties.Resources.ResourceManager.GetString(key, Properties.Resources.Culture);
            if (m_selected_device < 0)
                return string.Format(text, m_supported_model, m_new_fw);

            NativeMethods.device_list dl = m_device_list[m_selected_device].dl;
            return string.Format(text, dl.idInfo.Model_Name, (dl.idInfo.Capacity / m_codeHelper.uGB).ToString("0"), dl.port);
        }

        public int getSelectedDevice()
        {
            return m_selected_device;
        }

        public List<Device> getDeviceList()
        {
            return m_device_list;
        }

        public string getApplicationVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public CLogFile getLogFileInstance()
        {
            return m_logFile;
        }

        public CRegHelper getRegHelperInstance()
        {
            return m_regHelper;
        }

        public SanMiddle getSanMiddleInstance()
        {
            return m_sanMiddle;
        }

        public CDisplay getDisplayInstance()
        {
            return m_display;
        }

        public CDebugPrint getDebugPrintInstance()
        {
            return m_debugPrint;
        }

        //! Asks Windows to restart and closes the window
        public void Shutdown()
        {
            m_logFile.LogFile("System restart");
            m_codeHelper.LaunchExternalProcess("shutdown.exe", "/r /t 0", true);
            Close();
        }

        private void butAction_Click(object sender, EventArgs e)
        {
            switch (m_updater_status)
            {
                case UPDATER_STATUS.ERROR_AFTER_FFU:
                    m_updater_status = UPDATER_STATUS.DEVICE_FOUND;
                    goto case UPDATER_STATUS.DEVICE_FOUND;
                case UPDATER_STATUS.DEVICE_FOUND:
                    // The status stays DEVICE_FOUND, which CFirmwareUpdate.shutdownNow tests.
                    m_display.show(UPDATER_STATUS.IN_PROGRESS);
                    m_firmwareUpdate.proceedFromFile(m_new_fluf);
                    break;
                case UPDATER_STATUS.DEVICE_FOUND_WLL_ENABLED:
                    m_updater_status = m_scan_status;
                    m_display.show(m_updater_status);
                    break;
                default:
                    Close();
                    break;
            }
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Dashboard_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_codeHelper.CleanResources();
        }
    }
}
