/*
 * Turns an updater status into what the dashboard shows: three message labels, the action and
 * cancel buttons, and a model/serial label. init must run first to store the dashboard, because
 * every other method reads it. show fills each label from the three text-selection methods, which
 * look up localized strings by key through the dashboard's getText. It then caches the selected
 * device index before updating the buttons and the model label, since showModelString reads that
 * cached index. Any status not named in a switch falls to that switch's default branch.
 */
namespace BelleTia
{
    public class CDisplay
    {
        Dashboard m_dashboard;
        /// <summary>
        /// Selected device index copied from the dashboard on each show call. A negative value
        /// blanks the model label instead of indexing the device list.
        /// </summary>
        int m_selected_device;

        public void init(Dashboard mainForm)
        {
            m_dashboard = mainForm;
        }

        /// <summary>
        /// The texts are assigned before the labels are made visible, so a label never appears with
        /// text left over from the previous status. Statuses that return an empty string still
        /// leave their label visible, showing nothing.
        /// </summary>
        public void show(Dashboard.UPDATER_STATUS ret)
        {
            m_dashboard.mainMessage.Text = getMainMessage(ret);
            m_dashboard.boldMessage.Text = getBoldMessage(ret);
            m_dashboard.continueMessage.Text = getContinueMessage(ret);

            m_dashboard.mainMessage.Visible = true;
            m_dashboard.boldMessage.Visible = true;
            m_dashboard.continueMessage.Visible = true;

            // Read here, before showButtons and showModelString, so the model label reflects the
            // current selection rather than the one cached by the previous call.
            m_selected_device = m_dashboard.getSelectedDevice();
            
            showButtons(ret);
            showModelString(ret);
        }

        /// <summary>
        /// Builds "Model/Serial" from the selected device's identity info; for example, model X
        /// with serial 123 gives "X/123". The label is cleared when no device is selected, on
        /// ERROR_FFU, or when several devices were found, even if an index is still selected.
        /// </summary>
        private void showModelString(Dashboard.UPDATER_STATUS ret)
        {
            if ((m_selected_device >= 0) && (ret != Dashboard.UPDATER_STATUS.ERROR_FFU) && (ret != Dashboard.UPDATER_STATUS.MULTIPLE_DEVICE_FOUND))
            {
                m_dashboard.label_model_string.Text = m_dashboard.getDeviceList()[m_selected_device].dl.idInfo.Model_Name + "/" + m_dashboard.getDeviceList()[m_selected_device].dl.idInfo.Serial_Num;

            }
            else
                m_dashboard.label_model_string.Text = "";
        }

        /// <summary>
        /// Both buttons are hidden first, so each case only turns on what it needs and no button
        /// lingers from an earlier status. MULTIPLE_DEVICE_FOUND puts the cancel caption on the
        /// action button, so a single button is shown. DEVICE_FOUND and ERROR_AFTER_FFU are the
        /// only statuses that show two buttons.
        /// </summary>
        private void showButtons(Dashboard.UPDATER_STATUS ret)
        {
            m_dashboard.butCancel.Visible = false;
            m_dashboard.butAction.Visible = false;
            switch (ret)
            {
                case Dashboard.UPDATER_STATUS.NO_DEVICE_FOUND:
                    m_dashboard.butAction.Text = m_dashboard.getText("but_ok");
                    m_dashboard.butAction.Visible = true;
                    break;
                case Dashboard.UPDATER_STATUS.DEVICE_FOUND:
                    m_dashboard.butCancel.Text = m_dashboard.getText("but_cancel");
                    m_dashboard.butCancel.Visible = true;
                    m_dashboard.butAction.Text = m_dashboard.getText("but_proceed");
                    m_dashboard.butAction.Visible = true;
                    break;
                case Dashboard.UPDATER_STATUS.ERROR_FFU:
                    m_dashboard.butAction.Text = m_dashboard.getText("but_ok");
                    m_dashboard.butAction.Visible = true;
                    break;
                case Dashboard.UPDATER_STATUS.ERROR_AFTER_FFU:
                    m_dashboard.butCancel.Text = m_dashboard.getText("but_cancel");
                    m_dashboard.butCancel.Visible = true;
                    m_dashboard.butAction.Text = m_dashboard.getText("but_retry");
                    m_dashboard.butAction.Visible = true;
                    break;
                case Dashboard.UPDATER_STATUS.MULTIPLE_DEVICE_FOUND:
                    m_dashboard.butAction.Text = m_dashboard.getText("but_cancel");
                    m_dashboard.butAction.Visible = true;
                    break;
                // No button is offered while the update runs; both stay hidden from the reset
                // above.
                case Dashboard.UPDATER_STATUS.IN_PROGRESS:
                    break;
                // SUCCESS, DEVICE_FOUND_WLL_ENABLED and any status not listed share a single OK
                // button.
                case Dashboard.UPDATER_STATUS.SUCCESS:
                case Dashboard.UPDATER_STATUS.DEVICE_FOUND_WLL_ENABLED:
                default:
                    m_dashboard.butAction.Text = m_dashboard.getText("but_ok");
                    m_dashboard.butAction.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Supplies the top line. The multiple-device and both error statuses leave it empty. An
        /// unnamed status falls back to the error_ffu text, which for ERROR_FFU itself appears in
        /// the bold line instead.
        /// </summary>
        string getMainMessage(Dashboard.UPDATER_STATUS ret)
        {
            switch (ret)
            {
                case Dashboard.UPDATER_STATUS.MULTIPLE_DEVICE_FOUND:
                    return "";
                case Dashboard.UPDATER_STATUS.NO_DEVICE_FOUND:
                    return m_dashboard.getText("device_not_found");
                case Dashboard.UPDATER_STATUS.DEVICE_FOUND:
                    return m_dashboard.getText("device_found");
               case Dashboard.UPDATER_STATUS.ERROR_FFU:
                    return "";
                case Dashboard.UPDATER_STATUS.ERROR_AFTER_FFU:
                    return "";
                case Dashboard.UPDATER_STATUS.IN_PROGRESS:
                    return m_dashboard.getText("in_progress");
                case Dashboard.UPDATER_STATUS.SUCCESS:
                    return m_dashboard.getText("message_success");
                case Dashboard.UPDATER_STATUS.DEVICE_FOUND_WLL_ENABLED:
                    // m_iTotalSupported above 1 selects the wll_enabled2 wording; a value of 0 or
                    // 1 selects wll_enabled.
                    if (m_dashboard.m_iTotalSupported > 1)
                        return m_dashboard.getText("wll_enabled2");
                    else
                        return m_dashboard.getText("wll_enabled");
                default:
                    return m_dashboard.getText("error_ffu");
            }
        }

        /// <summary>
        /// Supplies the emphasized second line. Only DEVICE_FOUND, the two error statuses and
        /// IN_PROGRESS produce text here.
        /// </summary>
        string getBoldMessage(Dashboard.UPDATER_STATUS ret)
        {
            switch (ret)
            {
                case Dashboard.UPDATER_STATUS.NO_DEVICE_FOUND:
                    return "";
                case Dashboard.UPDATER_STATUS.DEVICE_FOUND:
                    return m_dashboard.getText("device_found_2");
                case Dashboard.UPDATER_STATUS.ERROR_FFU:
                    return m_dashboard.getText("error_ffu");
                case Dashboard.UPDATER_STATUS.ERROR_AFTER_FFU:
                    return m_dashboard.getText("error_after_ffu");
                case Dashboard.UPDATER_STATUS.IN_PROGRESS:
                    return m_dashboard.getText("in_progress_2");
                case Dashboard.UPDATER_STATUS.MULTIPLE_DEVICE_FOUND:
                case Dashboard.UPDATER_STATUS.SUCCESS:
                case Dashboard.UPDATER_STATUS.DEVICE_FOUND_WLL_ENABLED:
                default:
                    return "";
            }
        }

        /// <summary>
        /// Supplies the prompt that matches the visible button: click_proceed goes with the Proceed
        /// button and click_ok with OK. ERROR_AFTER_FFU, MULTIPLE_DEVICE_FOUND and IN_PROGRESS get
        /// no prompt. DEVICE_FOUND_WLL_ENABLED reaches the default and gets click_ok.
        /// </summary>
        string getContinueMessage(Dashboard.UPDATER_STATUS ret)
        {
            switch (ret)
            {
                case Dashboard.UPDATER_STATUS.NO_DEVICE_FOUND:
                    return m_dashboard.getText("click_ok");
                case Dashboard.UPDATER_STATUS.DEVICE_FOUND:
                    return m_dashboard.getText("click_proceed");
                case Dashboard.UPDATER_STATUS.ERROR_FFU:
                    return m_dashboard.getText("click_ok");
                case Dashboard.UPDATER_STATUS.ERROR_AFTER_FFU:
                case Dashboard.UPDATER_STATUS.MULTIPLE_DEVICE_FOUND:
                case Dashboard.UPDATER_STATUS.IN_PROGRESS:
                    return "";
                case Dashboard.UPDATER_STATUS.SUCCESS:
                    return m_dashboard.getText("click_ok");
                default:
                    return m_dashboard.getText("click_ok");
            }
        }


    }
}
