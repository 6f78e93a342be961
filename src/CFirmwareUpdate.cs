/*
 * Runs a firmware update from a file on a background thread and reports progress and outcome to
 * the dashboard. proceedFromFile builds the file path, shows the progress bar and starts
 * proceedFromFileThread, which hands updateProgressFromFile to the update call as its progress
 * callback. UI changes made from the worker or callback go through the dashboard's Invoke:
 * progress moves the bar, failures show ERROR_FFU, and reaching 100 percent calls shutdownNow.
 * shutdownNow may record registry values and a RunOnce entry before asking the dashboard to shut
 * down. init must be called before any other method.
 */
using System;

namespace BelleTia
{
    /// <summary>
    /// This class performs the firmware update
    /// </summary>
    public class CFirmwareUpdate
    {
        Dashboard m_dashboard;
        /// <summary>
        /// Full path of the update file. proceedFromFile sets it before starting the worker thread,
        /// which reads it.
        /// </summary>
        private string m_manual_fluf_file;

        //! Methods by which the program will perform the update
        enum methods
        {
            fromFile = 0
        }

        public void init(Dashboard mainForm)
        {
            m_dashboard = mainForm;
        }

        public void proceedFromFile(string fluf_file)
        {
            m_dashboard.getLogFileInstance().LogFile("Firmware update: " + fluf_file);

            // The name is joined to the install directory, which has no trailing backslash; for
            // example, pkg.bin under C:\Temp\BelleTia becomes C:\Temp\BelleTia\pkg.bin.
            m_manual_fluf_file = m_dashboard.getRegHelperInstance().GetInstallDirectory() + "\\" + fluf_file;

            m_dashboard.progressBarFW.Visible = true;
            m_dashboard.continueMessage.Visible = false;
            // The update runs off the calling thread, so the form stays responsive while the
            // callback's Invoke calls update it.
            System.Threading.Thread thrFile = new System.Threading.Thread(() => { proceedFromFileThread(); });
            thrFile.Start();
        }

        public void proceedFromFileThread()
        {
            int result = 0;
            try
            {
                // A nonzero return is treated as failure. If the call throws, result stays 0, so
                // only the error display from the catch block is shown.
                result = m_dashboard.getSanMiddleInstance().UpdateFirmwareInWindows(m_manual_fluf_file, new NativeMethods.ExProgressCallback(updateProgressFromFile));
            }
            catch (Exception)
            {
                display((int)Dashboard.UPDATER_STATUS.ERROR_FFU);
            }
            // Only a nonzero result hides the progress bar before ERROR_FFU is shown.
            if (result != 0)
            {
                m_dashboard.Invoke(new Action(() => { m_dashboard.progressBarFW.Visible = false; }));
                display((int)Dashboard.UPDATER_STATUS.ERROR_FFU);
            }
        }

        #region Firmware Update Status Updates and Messages

        //! updates the progress status with the update progress
        //! result - status
        //! percent - percent completed
        public void updateProgressFromFile(int result, int percent)
        {
            // Only status 4 counts as normal progress; any other status, or a percent above 100,
            // shows ERROR_FFU. A percent from 0 to 100 moves the bar, and exactly 100 calls
            // shutdownNow on this callback's thread.
            if (result == 4)
            {
                if (percent <= 100)
                {
                    increment(percent);

                    if (percent == 100)
                    {
                        //send a message to the Dispatch queue to shut down the processing. 
                        //This will allow do the remaining processing and will prevent a deadlock
                        shutdownNow();
                    }
                }
                else if(percent > 100)
                    display((int)Dashboard.UPDATER_STATUS.ERROR_FFU);
            }
            else
                display((int)Dashboard.UPDATER_STATUS.ERROR_FFU);
        }

        delegate void incrementCallback(int percent);
        public void incrementDelegate(int percent)
        {
                m_dashboard.progressBarFW.Value = percent;
        }

        public void increment(int percent)
        {
            // Invoke waits until the UI thread has set the bar, so successive progress values are
            // applied in order.
            m_dashboard.Invoke(new incrementCallback(incrementDelegate), new object[] { percent });
        }

        delegate void displayCallback(int status);
        public void displayDelegate(int status)
        {
            m_dashboard.getDisplayInstance().show((Dashboard.UPDATER_STATUS)status);
        }

        public void display(int status)
        {
            // The status travels as an int through the delegate and is cast back in
            // displayDelegate. show then runs on the UI thread while this call waits.
            m_dashboard.Invoke(new displayCallback(displayDelegate), new object[] { status });
        }

        #endregion

        #region Shut down System
        delegate void shutdownCallback();
        public void shutdownDelegate()
        {
            m_dashboard.Shutdown();
        }

        public bool shutdownNow()
        {
            // Only in DEVICE_FOUND are the original firmware value and the selected device's
            // serial number written to the registry, each write retried once. A RunOnce entry for
            // this executable follows, then a four-second pause. If either write fails twice,
            // false is returned and no shutdown is requested. Any other status requests the
            // shutdown directly.
            if (m_dashboard.m_updater_status == Dashboard.UPDATER_STATUS.DEVICE_FOUND)
            {

                if (!m_dashboard.getRegHelperInstance().SetValueKey(m_dashboard.m_reg_fw_update, m_dashboard.m_orig_fw))
                {
                    if (!m_dashboard.getRegHelperInstance().SetValueKey(m_dashboard.m_reg_fw_update, m_dashboard.m_orig_fw))
                        return false;
                }

                if (!m_dashboard.getRegHelperInstance().SetValueKey(m_dashboard.m_reg_device_sn, m_dashboard.getDeviceList()[m_dashboard.m_selected_device].dl.idInfo.Serial_Num))
                {
                    if (!m_dashboard.getRegHelperInstance().SetValueKey(m_dashboard.m_reg_device_sn, m_dashboard.getDeviceList()[m_dashboard.m_selected_device].dl.idInfo.Serial_Num))
                        return false;
                }

                m_dashboard.getRegHelperInstance().CreateRegRunOnceKey();
                m_dashboard.getLogFileInstance().LogFile("System shutdown: FFU 1");
                System.Threading.Thread.Sleep(4000);
            }

            m_dashboard.Invoke(new shutdownCallback(shutdownDelegate));
            return true;
        }
        #endregion
    }
}
