using System.IO;
using Xunit;
using BelleTia;
using Status = BelleTia.Dashboard.UPDATER_STATUS;

namespace BelleTia.Tests
{
    public class StartTests
    {
        [Fact]
        public void OneSupportedDriveIsFoundWithItsTextsFilled()
        {
            using (Session session = new Session(Session.Other, Session.S100))
            {
                Dashboard dashboard = session.Start();

                Assert.Equal(Status.DEVICE_FOUND, dashboard.m_updater_status);
                Assert.Equal("Device SelleTor S100 is Found", dashboard.mainMessage.Text);
                Assert.Equal("Device SelleTor S100 - 238GB SSD is Found on SATA Port", dashboard.boldMessage.Text);
                Assert.Equal("Click Proceed to continue Firmware update process.", dashboard.continueMessage.Text);
                Assert.Equal("SelleTor S100/SN0001", dashboard.label_model_string.Text);
                Assert.Equal("Proceed", dashboard.butAction.Text);
                Assert.True(dashboard.butCancel.Visible);
                Assert.False(dashboard.progressBarFW.Visible);
                Assert.True(File.Exists(session.ImagePath(dashboard)));
                string log = File.ReadAllText(Path.Combine(dashboard.getRegHelperInstance().GetInstallDirectory(), "logfile.txt"));
                Assert.Contains("Scan: DEVICE_FOUND", log);
            }
        }

        [Fact]
        public void StatusFollowsTheSupportedDrivesAndTheWriteFilter()
        {
            using (Session session = new Session(Session.Other))
            {
                Dashboard dashboard = session.Start();
                Assert.Equal(Status.NO_DEVICE_FOUND, dashboard.m_updater_status);
                Assert.Equal("SelleTor S100 SSD cannot be found - S1FW0200", dashboard.mainMessage.Text);
                Assert.Equal("OK", dashboard.butAction.Text);
                Assert.False(dashboard.butCancel.Visible);
            }
            using (Session session = new Session(Session.S100, Session.S100Second))
            {
                Dashboard dashboard = session.Start();
                Assert.Equal(Status.MULTIPLE_DEVICE_FOUND, dashboard.m_updater_status);
                Assert.Equal(-1, dashboard.getSelectedDevice());
                Assert.Equal("Cancel", dashboard.butAction.Text);
                Assert.False(dashboard.butCancel.Visible);
                Assert.Equal("", dashboard.label_model_string.Text);
            }
            using (Session session = new Session(Session.S100, Session.S100Second, "wll=1"))
            {
                Assert.Equal("Write Filter found", session.Start().mainMessage.Text);
            }
            using (Session session = new Session(Session.S100, "wll=1"))
            {
                Dashboard dashboard = session.Start();
                Assert.Equal(Status.DEVICE_FOUND_WLL_ENABLED, dashboard.m_updater_status);
                Assert.StartsWith("Windows Write Filter is found", dashboard.mainMessage.Text);
                Assert.False(dashboard.butCancel.Visible);

                dashboard.butAction.PerformClick();
                Assert.Equal(Status.DEVICE_FOUND, dashboard.m_updater_status);
                Assert.Equal("Proceed", dashboard.butAction.Text);
                Assert.True(dashboard.butCancel.Visible);
            }
        }

        [Fact]
        public void DisplayShowsTheTextsAndButtonsOfEachStatus()
        {
            using (Session session = new Session(Session.S100))
            {
                Dashboard dashboard = session.Start();
                CDisplay display = dashboard.getDisplayInstance();

                display.show(Status.ERROR_FFU);
                Assert.Equal("", dashboard.mainMessage.Text);
                Assert.Equal("SelleTor SSD Firmware Update Failed", dashboard.boldMessage.Text);
                Assert.Equal("", dashboard.label_model_string.Text);
                Assert.Equal("OK", dashboard.butAction.Text);
                Assert.False(dashboard.butCancel.Visible);

                display.show(Status.ERROR_AFTER_FFU);
                Assert.StartsWith("The SelleTor SSD Firmware could not be activated", dashboard.boldMessage.Text);
                Assert.Equal("", dashboard.continueMessage.Text);
                Assert.Equal("Retry", dashboard.butAction.Text);
                Assert.True(dashboard.butCancel.Visible);

                display.show(Status.IN_PROGRESS);
                Assert.StartsWith("SelleTor SSD Firmware Update in Progress", dashboard.mainMessage.Text);
                Assert.False(dashboard.butAction.Visible);
                Assert.False(dashboard.butCancel.Visible);

                display.show(Status.SUCCESS);
                Assert.Equal("Firmware Updated Successfully", dashboard.mainMessage.Text);
                Assert.Equal("", dashboard.boldMessage.Text);
                Assert.Equal("SelleTor S100/SN0001", dashboard.label_model_string.Text);
                Assert.Equal("OK", dashboard.butAction.Text);
            }
        }

        [Fact]
        public void SanMiddleSwapsTheRevisionPairsBack()
        {
            using (Session session = new Session(Session.S100))
            {
                string revision = "";
                Assert.True(session.Start().getSanMiddleInstance().GetInternalFWVersion(ref revision));
                Assert.Equal("S1FW0110", revision);
            }
        }

        [Fact]
        public void RegHelperWritesAndReadsBackValues()
        {
            using (Session session = new Session(Session.S100))
            {
                Dashboard dashboard = session.Start();
                CRegHelper reg = dashboard.getRegHelperInstance();

                Assert.True(reg.SetValueKey(dashboard.m_reg_fw_update, "S1FW0110"));
                Assert.Equal("S1FW0110", reg.GetValueKey(dashboard.m_reg_fw_update));
                reg.DeleteKey(dashboard.m_reg_fw_update);
                Assert.False(reg.IsKeyExist(dashboard.m_reg_fw_update));
                Assert.Equal("", reg.GetValueKey(dashboard.m_reg_fw_update));

                // Before Init no key is open, so nothing is written.
                CRegHelper notInitialized = new CRegHelper();
                notInitialized.Create(dashboard);
                Assert.False(notInitialized.SetValueKey(dashboard.m_reg_fw_update, "S1FW0110"));
                Assert.False(reg.IsKeyExist(dashboard.m_reg_fw_update));
            }
        }
    }
}
