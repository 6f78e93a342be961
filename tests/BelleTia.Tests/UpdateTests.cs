/*
 * Drives the firmware-update flow of a Dashboard started inside a using Session, with the S100
 * drive and sometimes a second drive. The success test clicks the action button and pumps messages
 * until the form closes. It then checks the registry values, the RunOnce entry holding the quoted
 * executable path, the rewritten drives file and the deleted image. The failure test empties the
 * image first and expects a failure screen with nothing recorded. The progress test feeds result
 * codes and values straight into a CFirmwareUpdate bound to the dashboard.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;
using BelleTia;
using Status = BelleTia.Dashboard.UPDATER_STATUS;

namespace BelleTia.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void ProceedFlashesRecordsTheDriveAndRestarts()
        {
            using (Session session = new Session(Session.S100, Session.Other))
            {
                Dashboard dashboard = session.Start();
                CRegHelper reg = dashboard.getRegHelperInstance();

                dashboard.butAction.PerformClick();
                // These are checked right after the click and before any pumping, so the status is
                // still DEVICE_FOUND and the button is already hidden while the update proceeds.
                Assert.Equal(Status.DEVICE_FOUND, dashboard.m_updater_status);
                Assert.False(dashboard.butAction.Visible);
                // Pumping messages lets the update finish, and a successful flash ends with the
                // dashboard disposed for the restart.
                Session.PumpUntil(() => dashboard.IsDisposed);

                Assert.True(dashboard.IsDisposed);
                Assert.Equal("S1FW0110", reg.GetValueKey(dashboard.m_reg_fw_update));
                Assert.Equal("SN0001", reg.GetValueKey(dashboard.m_reg_device_sn));
                Assert.Equal("\"" + Application.ExecutablePath + "\"", reg.getRegRunOnceKey());
                // The flashed drive's entry is replaced in place, so Other stays second.
                Assert.Equal(new[] { Session.S100Updated, Session.Other }, File.ReadAllLines(session.DrivesFile));
                Assert.False(File.Exists(session.ImagePath(dashboard)));
            }
        }

        [Fact]
        public void AnInvalidImageShowsTheErrorAndRecordsNothing()
        {
            using (Session session = new Session(Session.S100))
            {
                Dashboard dashboard = session.Start();
                // An empty image file makes the flash fail.
                File.WriteAllText(session.ImagePath(dashboard), "");

                // The failure arrives on the update's worker thread; a control changed there now throws.
                Control.CheckForIllegalCrossThreadCalls = true;
                dashboard.butAction.PerformClick();
                Session.PumpUntil(() => dashboard.butAction.Visible);
                // The flag is static, so it is reset here to keep later tests unaffected.
                Control.CheckForIllegalCrossThreadCalls = false;

                Assert.Equal("SelleTor SSD Firmware Update Failed", dashboard.boldMessage.Text);
                Assert.Equal("OK", dashboard.butAction.Text);
                Assert.False(dashboard.progressBarFW.Visible);
                Assert.False(dashboard.getRegHelperInstance().IsKeyExist(dashboard.m_reg_fw_update));
                Assert.Equal("", dashboard.getRegHelperInstance().getRegRunOnceKey());
                Assert.Equal(new[] { Session.S100 }, File.ReadAllLines(session.DrivesFile));
            }
        }

        [Fact]
        public void ProgressFollowsOnlyResultFourUpToOneHundred()
        {
            using (Session session = new Session(Session.S100))
            {
                Dashboard dashboard = session.Start();
                CFirmwareUpdate update = new CFirmwareUpdate();
                update.init(dashboard);

                // Result 4 with value 40 moves the bar to 40 and leaves the main message as it
                // was.
                update.updateProgressFromFile(4, 40);
                Assert.Equal(40, dashboard.progressBarFW.Value);
                Assert.Equal("Device SelleTor S100 is Found", dashboard.mainMessage.Text);

                // A value above 100 is treated as a failure and switches the dashboard to the
                // failure screen.
                update.updateProgressFromFile(4, 101);
                Assert.Equal("SelleTor SSD Firmware Update Failed", dashboard.boldMessage.Text);

                dashboard.getDisplayInstance().show(Status.DEVICE_FOUND);
                // Result 3 is ignored, so the bar stays at 40 and the failure text remains.
                update.updateProgressFromFile(3, 50);
                Assert.Equal(40, dashboard.progressBarFW.Value);
                Assert.Equal("SelleTor SSD Firmware Update Failed", dashboard.boldMessage.Text);
            }
        }
    }
}
