using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using BelleTia;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BelleTia.Tests
{
    /// <summary>
    /// One test's drives file for the SSD layer stand-in, and the Dashboards started on it; disposing
    /// closes them and removes the file and the registry values that the updater writes.
    /// </summary>
    sealed class Session : IDisposable
    {
        public const string S100 = "0;1;SATA;256060514304;SelleTor S100;SN0001;S1FW0110";
        public const string S100Updated = "0;1;SATA;256060514304;SelleTor S100;SN0001;S1FW0200";
        public const string S100Second = "0;3;SATA;512110190592;SelleTor S100;SN0002;S1FW0110";
        public const string Other = "0;2;NVMe;512110190592;Other X9;SN9999;X9FW0001";

        public readonly string DrivesFile = Path.GetTempFileName();
        readonly List<Dashboard> m_started = new List<Dashboard>();

        public Session(params string[] drives)
        {
            File.WriteAllLines(DrivesFile, drives);
            Environment.SetEnvironmentVariable("SANMIDDLE_DRIVES", DrivesFile);
            // shutdown.exe's stand-in is copied beside the tests.
            Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + ":" + Environment.GetEnvironmentVariable("PATH"));
            Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\RunOnce").Close();
        }

        public Dashboard Start()
        {
            Dashboard dashboard = new Dashboard();
            m_started.Add(dashboard);
            dashboard.Show();
            return dashboard;
        }

        //! What an update leaves for the start after the restart
        public void Record(string origFw, string serial)
        {
            Dashboard dashboard = Start();
            dashboard.getRegHelperInstance().SetValueKey(dashboard.m_reg_fw_update, origFw);
            dashboard.getRegHelperInstance().SetValueKey(dashboard.m_reg_device_sn, serial);
            dashboard.getRegHelperInstance().CreateRegRunOnceKey();
            dashboard.Close();
        }

        public string ImagePath(Dashboard dashboard)
        {
            return Path.Combine(dashboard.getRegHelperInstance().GetInstallDirectory(), dashboard.m_new_fluf);
        }

        public static void PumpUntil(Func<bool> done)
        {
            DateTime until = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            foreach (Dashboard dashboard in m_started)
                if (!dashboard.IsDisposed)
                    dashboard.Close();
            if (m_started.Count == 0)
                return;
            CRegHelper reg = m_started[0].getRegHelperInstance();
            reg.DeleteKey(m_started[0].m_reg_fw_update);
            reg.DeleteKey(m_started[0].m_reg_device_sn);
            reg.DeleteKey("Debug");
            reg.DeleteRegRunOnceKey();
            File.Delete(DrivesFile);
        }
    }
}
