using System.IO;
using System.Windows.Forms;
using Xunit;
using BelleTia;
using Status = BelleTia.Dashboard.UPDATER_STATUS;

namespace BelleTia.Tests
{
    public class RestartTests
    {
        [Fact]
        public void StartAfterAnUpdateTellsWhetherTheFirmwareTookAndCleansUp()
        {
            using (Session session = new Session(Session.Other, Session.S100Updated))
            {
                session.Record("S1FW0110", "SN0001");
                Dashboard dashboard = session.Start();
                CRegHelper reg = dashboard.getRegHelperInstance();

                Assert.Equal(Status.SUCCESS, dashboard.m_updater_status);
                Assert.Equal("Firmware Updated Successfully", dashboard.mainMessage.Text);
                Assert.Equal("SelleTor S100/SN0001", dashboard.label_model_string.Text);
                Assert.False(reg.IsKeyExist(dashboard.m_reg_fw_update));
                Assert.False(reg.IsKeyExist(dashboard.m_reg_device_sn));
                Assert.Equal("", reg.getRegRunOnceKey());

                dashboard.butAction.PerformClick();
                Assert.True(dashboard.IsDisposed);
                Assert.False(File.Exists(session.ImagePath(dashboard)));
            }
            using (Session session = new Session(Session.S100))
            {
                session.Record("S1FW0110", "SN0001");
                Dashboard dashboard = session.Start();

                Assert.Equal(Status.ERROR_AFTER_FFU, dashboard.m_updater_status);
                Assert.Equal("S1FW0110", dashboard.m_orig_fw);
                Assert.Equal("Retry", dashboard.butAction.Text);
                Assert.False(dashboard.getRegHelperInstance().IsKeyExist(dashboard.m_reg_fw_update));

                dashboard.butCancel.PerformClick();
                Assert.True(dashboard.IsDisposed);
            }
            using (Session session = new Session(Session.S100Second))
            {
                session.Record("S1FW0110", "SN0001");
                Assert.Equal(Status.NO_DEVICE_FOUND, session.Start().m_updater_status);
            }
        }

        [Fact]
        public void DebugValueSwitchesTheDebugLog()
        {
            string debugLog = Path.Combine(Application.StartupPath, "debugLog.txt");
            File.Delete(debugLog);
            using (Session session = new Session(Session.S100))
            {
                session.Start().getRegHelperInstance().SetBoolValueKey("Debug", true);
                Assert.False(File.Exists(debugLog));

                session.Start();
                Assert.Contains("ExtractResource: ", File.ReadAllText(debugLog));
            }
            File.Delete(debugLog);
        }
    }
}
