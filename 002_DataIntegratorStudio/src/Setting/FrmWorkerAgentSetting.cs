/*
 * Edits one worker agent's local basic settings (configuration folder, log folder, log retention
 * days, agent ID) and its agent record (name, high-availability role, failover threshold), and
 * manages the key mode that protects the client ID in the folder's GardetraSystem.config. On
 * construction it fills the controls from StudioUtils.SystemSettings and the loaded agent list,
 * then takes snapshots that IsDataEdited later compares as text. Changing the folder or the key
 * mode runs ValidateSelectedFolder and ConfigureManagementKey, which can leave a pendingKeyChange
 * that SaveValidatedData commits before it writes the agent record. The updatingManagementKeys and
 * validatingFolder flags keep event handlers from reacting while the code itself sets radio
 * buttons or rolls the folder text back. A save updates the shared StudioUtils state and raises
 * IsNeedRestart when a key change is committed or the folder changes.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Components;
using DataIntegratorStudio.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting
{
    /// <summary>
    /// Worker Agent Setting
    /// </summary>
    public class FrmWorkerAgentSetting : Form
    {
        /// <summary>
        /// Set to true by SaveValidatedData when a key change is committed or the configuration
        /// folder differs from the one loaded; the form never sets it back to false.
        /// </summary>
        public bool IsNeedRestart = false;

        /// <summary>
        /// IsDataSaved is set after each successful save; FormClosed reads it to return
        /// DialogResult.OK.
        /// </summary>
        public FormEditInfo EditInfo = new FormEditInfo();
        #region Declaration
        /// <summary>
        /// Basic settings as held in memory at load, replaced after each save; used to detect a
        /// changed configuration folder, and as the rollback folder when verifiedFolder is still
        /// null.
        /// </summary>
        private GardetraWorkerBasicSetting OldWorkerAgentSetting;

        // The first save replaces the load comparison snapshots.
        private GardetraWorkerBasicSetting SavedWorkerBasicSetting;
        /// <summary>
        /// Taken with withUpdateDate false, so the save timestamp never counts as an edit when
        /// IsDataEdited compares it.
        /// </summary>
        private WorkerAgentSetting SavedAgentSetting;
        /// <summary>
        /// Key change prepared through the dialog but not yet committed; while set,
        /// GetWorkerBasictSetting starts from its LocalSettings, ShowManagementKeyState reads its
        /// SystemSettings, IsDataEdited reports an edit, and the next save commits it and clears
        /// it.
        /// </summary>
        private ManagementKeyChange pendingKeyChange;
        /// <summary>
        /// True while the code itself changes the key radio buttons or restores the folder text, so
        /// ManagementModeChanged, txtConfigFilePath_Validated and ValidateSelectedFolder ignore
        /// those changes.
        /// </summary>
        private bool updatingManagementKeys;
        /// <summary>
        /// Mode shown by the radio buttons as computed by ShowManagementKeyState; SystemManaged
        /// when there is no settings file or its client ID is not protected.
        /// </summary>
        private ManagementKeyMode displayedKeyMode = ManagementKeyMode.SystemManaged;
        /// <summary>
        /// Last folder that passed validation or was shown by ShowManagementKeyState;
        /// ValidateSelectedFolder skips its checks when the text box matches it, ignoring case.
        /// </summary>
        private string verifiedFolder;
        /// <summary>
        /// Set for the length of one ValidateSelectedFolder call, so a nested call returns true at
        /// once instead of validating again.
        /// </summary>
        private bool validatingFolder;
        /// <summary>
        /// Path of the local basic settings file; ReadLocalSettings reads it and saves write it, so
        /// both constructors assign it before InitializeRuntimeSettings runs.
        /// </summary>
        private readonly string basicSettingsPath;
        #endregion Declaration

        #region Controls
        private IContainer components = null;
        private Button btnLogFilePath;
        private Button btnConfigFilePath;
        private TextBox txtLogFilePath;
        private Label lblLogFilePath;
        private TextBox txtConfigFilePath;
        private Label lblConfigFilePath;
        private Button btnExit;
        private Button btnSave;
        private TextBox txtWorkerAgentName;
        private Label lblWorkerAgentName;
        /// <summary>
        /// This label holds the agent ID itself; GetWorkerBasictSetting, GetWorkerAgentSetting and
        /// CheckInput read the ID back from its Text.
        /// </summary>
        private Label lblAgentID;
        private Label label1;
        private GroupBox gbHa;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private RadioButton rbHaSecondary;
        private RadioButton rbHaPrimary;
        private PictureCheckBox pchkHaOn;
        private Panel pnlFailoverPolicy;
        private Label label2;
        private TextBox txtFailoverThreshold;
        private Label LblFailoverThreshold;
        private Label LblFailoverPolicy;
        private Button btnWorkerAgentList;
        private GroupBox groupBox1;
        private Label lblLogKeepDays;
        private TextBox txtLogKeepDays;
        private FlowLayoutPanel pnlManagementKeys;
        private RadioButton rbSystemManagementKey;
        private RadioButton rbCustomerManagementKey;
        private Button btnManagementKeyChange;
        private Label lblSensitiveDataEncryption;
        #endregion Controls

        /// <summary>
        /// Initialization
        /// </summary>
        public FrmWorkerAgentSetting()
        {
            // The design-time check comes after InitializeComponent so the designer still gets the
            // controls but no settings are read from disk or global state.
            InitializeComponent();

            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            // Default local settings path; it must be in place before InitializeRuntimeSettings
            // because loading reads the local file.
            basicSettingsPath = DataIntegratorUtils.GetWorkerBasicSettingFileName();
            InitializeRuntimeSettings();
        }

        /// <summary>
        /// Takes an explicit local settings path and has no design-time check.
        /// </summary>
        internal FrmWorkerAgentSetting(string localSettingsPath)
        {
            basicSettingsPath = localSettingsPath;
            InitializeComponent();
            InitializeRuntimeSettings();
        }

        /// <summary>
        /// Order matters: LoadCurrentSetting fills the text boxes and takes the snapshots, and
        /// ShowManagementKeyState then reads the folder from those boxes to set the key radio
        /// buttons and verifiedFolder.
        /// </summary>
        private void InitializeRuntimeSettings()
        {
            LoadCurrentSetting();
            InitializeComponentValues();
            ShowManagementKeyState();
        }

        /// <summary>
        /// Initialization of the form.
        /// </summary>
        private void InitializeComponentValues()
        {
            StudioUtils.SetDefaultForm(this, true);
        }

        /// <summary>
        /// Load settings of the system.
        /// </summary>
        private void LoadCurrentSetting()
        {
            // Load setting of the folder
            var systemSetting = StudioUtils.SystemSettings;

            // Values come from the shared in-memory settings, not from the local file.
            txtConfigFilePath.Text = systemSetting.WorkerBasicSetting.ConfigFilePath;
            txtLogFilePath.Text = systemSetting.WorkerBasicSetting.LogFileRootPath;
            txtLogKeepDays.Text = systemSetting.WorkerBasicSetting.LogKeepDays.ToString();
            // The default name stays only when no agent record with this ID is found.
            txtWorkerAgentName.Text = systemSetting.WorkerBasicSetting.GetDefaultWorkerAgentName();
            lblAgentID.Text = systemSetting.WorkerBasicSetting.WorkerAgentID;

            // HA stays off unless the stored record says Primary or Secondary; the failover
            // threshold is filled in only for those two roles.
            pchkHaOn.Checked = false;
            if (!string.IsNullOrEmpty(systemSetting.WorkerBasicSetting.WorkerAgentID))
            {
                WorkerAgentSetting lWorkerAgentSetting = new WorkerAgentSetting();
                // On a match the record is returned through the ref argument; with an empty ID or
                // no match the name stays the default and HA stays off.
                if (DataIntegratorUtils.FindWorkerAgentSettingByID(StudioUtils.WorkerAgentSettingList, systemSetting.WorkerBasicSetting.WorkerAgentID, ref lWorkerAgentSetting))
                {
                    txtWorkerAgentName.Text = lWorkerAgentSetting.WorkerAgentName;
                    switch (lWorkerAgentSetting.HighAvailabilityNodeType)
                    {
                        case CommonEnums.HighAvailabilityNode.Single:
                            pchkHaOn.Checked = false;
                            break;

                        case CommonEnums.HighAvailabilityNode.Primary:
                            pchkHaOn.Checked = true;
                            rbHaPrimary.Checked = true;
                            txtFailoverThreshold.Text = lWorkerAgentSetting.FailoverThreshold.ToString();
                            break;

                        case CommonEnums.HighAvailabilityNode.Secondary:
                            pchkHaOn.Checked = true;
                            rbHaSecondary.Checked = true;
                            txtFailoverThreshold.Text = lWorkerAgentSetting.FailoverThreshold.ToString();
                            break;
                        default:
                            break;
                    }
                }
            }
            // Visibility follows the HA state just set, since setting Checked here is not routed
            // through the Click handler.
            SetHaVisible();

            // Snapshots are built from the control values, the same way IsDataEdited builds its
            // current values, so an untouched form compares equal.
            SavedWorkerBasicSetting = GetWorkerBasictSetting().Clone();
            SavedAgentSetting = GetWorkerAgentSetting(false).Clone();
            OldWorkerAgentSetting = systemSetting.WorkerBasicSetting.Clone();
        }

        /// <summary>
        /// Starts from the pending key change's local settings when there is one, otherwise from
        /// the local file or memory, then overlays the four fields the form edits; a LogKeepDays
        /// entry such as "abc" fails to parse and the base value is kept.
        /// </summary>
        private GardetraWorkerBasicSetting GetWorkerBasictSetting()
        {
            GardetraWorkerBasicSetting basicSetting = pendingKeyChange?.LocalSettings.Clone() ?? ReadLocalSettings();
            basicSetting.ConfigFilePath = txtConfigFilePath.Text;
            basicSetting.LogFileRootPath = txtLogFilePath.Text;
            basicSetting.WorkerAgentID = lblAgentID.Text;
            if (Int32.TryParse(txtLogKeepDays.Text, out int logKeepDays))
            {
                basicSetting.LogKeepDays = logKeepDays;
            }
            return basicSetting;
        }

        /// <summary>
        /// The local file wins; the in-memory copy is used only when no file exists, and with
        /// neither an exception with recovery help is thrown.
        /// </summary>
        private GardetraWorkerBasicSetting ReadLocalSettings()
        {
            if (File.Exists(basicSettingsPath))
            {
                return DataIntegratorUtils.LoadWorkerBasicSetting(basicSettingsPath);
            }

            // Without a local file, the settings held in memory are used.
            if (StudioUtils.SystemSettings.WorkerBasicSetting == null)
            {
                // ManagementKeyException is one of the types caught by ShowManagementKeyState,
                // ConfigureManagementKey and ValidateSelectedFolder; SaveData catches every
                // exception.
                throw new ManagementKeyException(ManagementKeyUi.Text("RecoveryHelp"));
            }

            return StudioUtils.SystemSettings.WorkerBasicSetting.Clone();
        }

        /// <summary>
        /// Builds a new agent record from the controls; HostName comes from the basic setting's
        /// default name, not the name text box; withUpdateDate is true only for the record written
        /// on save.
        /// </summary>
        private DataIntegratorCommon.Setting.WorkerAgentSetting GetWorkerAgentSetting(bool withUpdateDate)
        {
            // set data
            DataIntegratorCommon.Setting.WorkerAgentSetting workerAgentSetting = new DataIntegratorCommon.Setting.WorkerAgentSetting();
            workerAgentSetting.WorkerAgentID = lblAgentID.Text;
            workerAgentSetting.WorkerAgentName = txtWorkerAgentName.Text;
            workerAgentSetting.HostName = StudioUtils.SystemSettings.WorkerBasicSetting.GetDefaultWorkerAgentName();

            //set ha node type
            if (pchkHaOn.Checked)
            {
                if (rbHaPrimary.Checked)
                {
                    workerAgentSetting.HighAvailabilityNodeType = CommonEnums.HighAvailabilityNode.Primary;
                }
                else if (rbHaSecondary.Checked)
                {
                    workerAgentSetting.HighAvailabilityNodeType = CommonEnums.HighAvailabilityNode.Secondary;
                }

                // A threshold that does not parse leaves the record's default; CheckInput rejects
                // non-numeric text before a save when HA is on.
                if (Int32.TryParse(txtFailoverThreshold.Text, out int failoverThreshold))
                {
                    workerAgentSetting.FailoverThreshold = failoverThreshold;
                }
            }
            else
            {
                workerAgentSetting.HighAvailabilityNodeType = CommonEnums.HighAvailabilityNode.Single;
            }
                
            //so setting has edited
            if (withUpdateDate)
            {
                // Stamped with local time only when the record is written, so snapshots stay
                // comparable.
                workerAgentSetting.LastUpdateTime = DateTime.Now;
            }

            return workerAgentSetting;
        }

        #region Event

        /// <summary>
        /// Close the form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, EventArgs e)
        {
            // Close the form
            this.Close();
        }

        /// <summary>
        /// Check the input values.
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            // Check input
            if (!StudioUtils.IsTextBoxEntried(txtConfigFilePath,
                String.Format(Resources.MsgNotInput, lblConfigFilePath.Text)))
            {
                return false;
            }
            // Checks stop at the first failure, and the helper is given the message built from the
            // field's label.
            if (!StudioUtils.IsTextBoxEntried(txtLogFilePath,
                String.Format(Resources.MsgNotInput, lblLogFilePath.Text)))
            {
                return false;
            }
            if (!StudioUtils.IsTextBoxEntried(txtLogKeepDays,
                String.Format(Resources.MsgNotInput, lblLogKeepDays.Text)))
            {
                return false;
            }
            if (!StudioUtils.IsTextBoxNumber(txtLogKeepDays,
                String.Format(Resources.MsgNotNumber, lblLogKeepDays.Text)))
            {
                return false;
            }
            if (!StudioUtils.IsTextBoxEntried(txtWorkerAgentName,
                String.Format(Resources.MsgNotInput, lblWorkerAgentName.Text)))
            {
                return false;
            }
            // The list is read from the folder typed in the box, not the loaded one, so the role
            // rules apply to the folder being saved to.
            var WorkerAgentSettingList = DataIntegratorUtils.LoadWorkerAgentSettingList(txtConfigFilePath.Text);
            if (pchkHaOn.Checked)
            {
                bool existsPrimary = false;
                bool existsSecondary = false;
                bool isMember = false;
                // Every other agent is tallied by role; for example another Primary blocks
                // choosing Primary, and any other Single agent blocks turning HA on at all.
                foreach (var item in WorkerAgentSettingList)
                {
                    // This agent's own record is skipped, so saving again with the same role does
                    // not conflict with itself.
                    if (!(item.WorkerAgentID == lblAgentID.Text))
                    {
                        switch (item.HighAvailabilityNodeType)
                        {
                            case CommonEnums.HighAvailabilityNode.Primary:
                                existsPrimary = true;
                                break;

                            case CommonEnums.HighAvailabilityNode.Secondary:
                                existsSecondary = true;
                                break;
                            case CommonEnums.HighAvailabilityNode.Single:
                                isMember = true;
                                break;

                            default:
                                break;
                        }
                    }
                }
                // The Single conflict is checked before the role conflicts, so its warning takes
                // precedence.
                if (isMember)
                {
                    StudioUtils.ShowWarningMsg(Resources.MsgWarnSingleAgentAlreadyRegisteredForHA);
                    return false;
                }
                if (rbHaPrimary.Checked)
                {
                    if (existsPrimary)
                    {
                        StudioUtils.ShowWarningMsg(Resources.MsgWarnPrimaryAgentAlreadyExists);
                        return false;
                    }
                }
                else if (rbHaSecondary.Checked)
                {
                    if (existsSecondary)
                    {
                        StudioUtils.ShowWarningMsg(Resources.MsgWarnSecondaryAgentAlreadyExists);
                        return false;
                    }
                }

                // The threshold is only required to be numeric when HA is on.
                if (!StudioUtils.IsTextBoxNumber(txtFailoverThreshold,
                    String.Format(Resources.MsgNotNumber, LblFailoverThreshold.Text)))
                {
                    return false;
                }
            }
            else
            {
                //single
                if (WorkerAgentSettingList.Any(x => x.WorkerAgentID != lblAgentID.Text))
                {
                    // Without HA, any other agent record of any role blocks the save, so a single
                    // agent must be alone in the folder.
                    StudioUtils.ShowWarningMsg(Resources.MsgWarnSingleAgentAlreadyExists);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs input checks, then folder validation, which may roll the folder text back and
        /// return false, then the save under a busy scope; any exception is logged and shown, and
        /// false lets FormClosing cancel the close.
        /// </summary>
        private bool SaveData()
        {
            try
            {
                if (!CheckInput())
                {
                    return false;
                }

                if (!ValidateSelectedFolder())
                {
                    return false;
                }

                // The busy scope is disposed whether the save returns or throws.
                using (new FormBusyScope(this))
                {
                    return SaveValidatedData();
                }
            }
            catch (Exception ex)
            {
                DataIntegratorUtils.log.Warn("System settings could not be saved.", ex);
                StudioUtils.ShowErrorMsg(ManagementKeyUi.DisplayMessage(ex));
                return false;
            }
        }

        private bool SaveValidatedData()
        {
            // The system settings file is looked up in the folder from the text box.
            string systemSettingsPath = Path.Combine(txtConfigFilePath.Text, "GardetraSystem.config");
            // A pending change's settings take priority; otherwise the existing file is read; null
            // means the folder has no system settings yet.
            var systemSettings = pendingKeyChange?.SystemSettings ?? (File.Exists(systemSettingsPath)
                ? ManagementKeySettings.ReadExisting(GetWorkerBasictSetting()) : null);
            // True only when a system settings file exists and its client ID is not protected.
            bool clusterMember = systemSettings != null && !ClientIdProtection.IsProtected(systemSettings.MappingExecutionSettings.ClientId);
            // HA needs customer-managed mode unless the folder holds an unprotected client ID; for
            // example HA on, SystemManaged shown and a protected client ID throws the Cluster
            // message, which SaveData reports.
            if (pchkHaOn.Checked && displayedKeyMode != ManagementKeyMode.CustomerManaged && !clusterMember)
            {
                throw new ManagementKeyException(ManagementKeyUi.Text("Cluster"));
            }
            // For a folder with no system settings and nothing pending, system-managed mode
            // prepares a change without asking, and customer-managed mode opens the key dialog,
            // where cancelling ends the save with false.
            if (pendingKeyChange == null && systemSettings == null)
            {
                if (displayedKeyMode == ManagementKeyMode.SystemManaged)
                {
                    pendingKeyChange = ManagementKeySettings.Prepare(GetWorkerBasictSetting(), ManagementKeyMode.SystemManaged, null, null, false);
                }
                else if (!ConfigureManagementKey(displayedKeyMode, false))
                {
                    return false;
                }
            }

            // Read again after a possible Prepare, so it is built on the new
            // pendingKeyChange.LocalSettings.
            GardetraWorkerBasicSetting basic = GetWorkerBasictSetting();
            string localPath = basicSettingsPath;

            if (pendingKeyChange != null)
            {
                // The in-memory copy contains the already-written protected key and must not be committed to the folder value.
                pendingKeyChange.LocalSettings.ConfigFilePath = basic.ConfigFilePath;
                // The form's four fields are copied onto the pending local settings before the
                // commit writes them to the local path.
                pendingKeyChange.LocalSettings.LogFileRootPath = basic.LogFileRootPath;
                pendingKeyChange.LocalSettings.LogKeepDays = basic.LogKeepDays;
                pendingKeyChange.LocalSettings.WorkerAgentID = basic.WorkerAgentID;
                ManagementKeySettings.Commit(pendingKeyChange, localPath);
                // The committed system settings replace the shared ones, the pending change is
                // cleared and a restart is flagged.
                StudioUtils.SystemSettings = pendingKeyChange.SystemSettings;
                basic = pendingKeyChange.LocalSettings;
                pendingKeyChange = null;
                IsNeedRestart = true;
            }
            else
            {
                // Do not change mode or credential when an ordinary save cannot validate the existing shared value.
                GardetraSystemSettings currentSettings = ManagementKeySettings.ReadExisting(basic);
                // ReadExisting and RequireReady run before WriteXml, so if either throws, SaveData
                // reports it and the local file is not written.
                ManagementKeySettings.RequireReady(currentSettings);
                basic.WriteXml(localPath);

                // The shared system settings are swapped only when the folder differs ignoring
                // case, while the restart check below compares exactly; "C:\Cfg" against "c:\cfg"
                // raises IsNeedRestart but keeps the current settings.
                if (!string.Equals(OldWorkerAgentSetting.ConfigFilePath,
                    basic.ConfigFilePath, StringComparison.OrdinalIgnoreCase))
                {
                    StudioUtils.SystemSettings = currentSettings;
                }
            }
            // The shared basic setting is replaced and the execution settings' keys are bound to
            // it.
            StudioUtils.SystemSettings.WorkerBasicSetting = basic.Clone();
            StudioUtils.SystemSettings.MappingExecutionSettings
                .BindManagementKeys(StudioUtils.SystemSettings.WorkerBasicSetting);

            // A changed configuration folder requires a restart.
            if (OldWorkerAgentSetting.ConfigFilePath != basic.ConfigFilePath)
            {
                IsNeedRestart = true;
            }

            // Worker Agent save settings to a file.
            DataIntegratorCommon.Setting.WorkerAgentSetting newSetting = GetWorkerAgentSetting(true);
            // The file name is built from the saved folder, the agent file type and the ID, and
            // the record carries the new update time.
            string workerAgentSettingFilePath = DataIntegratorUtils.GetSettingFileName(
                StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath,
                CommonEnums.SettingFileType.WorkerAgent, newSetting.WorkerAgentID);
            newSetting.WriteToXml(workerAgentSettingFilePath, typeof(DataIntegratorCommon.Setting.WorkerAgentSetting), newSetting.WorkerAgentID);

            // Remember that the settings have been saved.
            EditInfo.IsDataSaved = true;

            // Save set values to change later.
            SavedWorkerBasicSetting = GetWorkerBasictSetting();
            // Snapshots, the old settings and verifiedFolder move to the saved state, so
            // IsDataEdited reports no edit right after a save.
            SavedAgentSetting = GetWorkerAgentSetting(false);
            OldWorkerAgentSetting = basic.Clone();
            verifiedFolder = basic.ConfigFilePath;
            // Redraws the key radio buttons from what was just committed.
            ShowManagementKeyState();

            // Renewal of store Worker Agent Setting
            StudioUtils.WorkerAgentSettingList = DataIntegratorUtils.LoadWorkerAgentSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);

            return true;
        }

        /// <summary>
        /// Save data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveData();
        }

        /// <summary>
        /// Check whether the data has been edited (The items in the textbox are equal to the items saved at construction).
        /// </summary>
        /// <returns></returns>
        private bool IsDataEdited()
        {
            // check edit
            if (pendingKeyChange != null)
            {
                // A prepared key change counts as an edit even when no field differs.
                return true;
            }
            // Only differences that show up in the ToString text count as edits.
            if (GetWorkerBasictSetting().ToString() != SavedWorkerBasicSetting.ToString())
            {
                return true;
            }
            if (GetWorkerAgentSetting(false).ToString() != SavedAgentSetting.ToString())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// FormClosing event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmSystemFolderSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Yes saves and cancels the close if the save fails, Cancel keeps the form open, and
            // No closes and drops the edits.
            if (IsDataEdited())
            {
                var result = StudioUtils.ShowConfirmMsgYesNoCancel(Resources.MsgQuitWithoutSave);
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (result == DialogResult.Yes)
                {
                    // User pressed 'Yes' , save data.
                    if (!SaveData())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                return;
            }
        }

        #endregion Event

        /// <summary>
        /// Returns OK when any save succeeded while the form was open, even if later edits were
        /// dropped.
        /// </summary>
        private void FrmSystemFolderSetting_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (EditInfo.IsDataSaved)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Validates at once after the folder picker instead of waiting for Validated; an unchanged
        /// folder passes immediately because it matches verifiedFolder.
        /// </summary>
        private void btnConfigFilePath_Click(object sender, EventArgs e)
        {
            StudioUtils.OpenDirectory(txtConfigFilePath);
            ValidateSelectedFolder();
        }

        /// <summary>
        /// Both key radio buttons route here; the call for the button being unchecked is filtered
        /// out in ManagementModeChanged.
        /// </summary>
        private void rbSystemManagementKey_CheckedChanged(object sender, EventArgs e)
        {
            ManagementModeChanged(rbSystemManagementKey, ManagementKeyMode.SystemManaged);
        }

        private void rbCustomerManagementKey_CheckedChanged(object sender, EventArgs e)
        {
            ManagementModeChanged(rbCustomerManagementKey, ManagementKeyMode.CustomerManaged);
        }

        private void btnManagementKeyChange_Click(object sender, EventArgs e)
        {
            // rotate is true here, so a folder that already has a customer key does not go through
            // the register path.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode)
            {
                return;
            }

            ConfigureManagementKey(ManagementKeyMode.CustomerManaged, true);
        }

        /// <summary>
        /// Skipped while the folder text is being restored, which would otherwise validate the
        /// rollback value.
        /// </summary>
        private void txtConfigFilePath_Validated(object sender, EventArgs e)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode)
            {
                return;
            }

            if (!updatingManagementKeys)
            {
                ValidateSelectedFolder();
            }
        }

        /// <summary>
        /// The flag stays set for the whole update so the radio CheckedChanged handlers ignore
        /// these assignments; on a caught error the message is shown and the previous radio state
        /// and verifiedFolder are kept.
        /// </summary>
        private void ShowManagementKeyState()
        {
            updatingManagementKeys = true;
            try
            {
                GardetraWorkerBasicSetting basic = GetWorkerBasictSetting();
                string settingsPath = Path.Combine(basic.ConfigFilePath, "GardetraSystem.config");
                GardetraSystemSettings settings = pendingKeyChange?.SystemSettings ?? (File.Exists(settingsPath)
                    ? ManagementKeySettings.ReadExisting(basic) : null);
                // The mode comes from the protected client ID when there is one, otherwise
                // SystemManaged.
                displayedKeyMode = settings != null && ClientIdProtection.IsProtected(settings.MappingExecutionSettings.ClientId)
                    ? ClientIdProtection.GetMode(settings.MappingExecutionSettings.ClientId) : ManagementKeyMode.SystemManaged;
                rbSystemManagementKey.Checked = displayedKeyMode == ManagementKeyMode.SystemManaged;
                // Exactly one radio button ends up checked, and the key change button is enabled
                // only in customer-managed mode.
                rbCustomerManagementKey.Checked = !rbSystemManagementKey.Checked;
                btnManagementKeyChange.Enabled = rbCustomerManagementKey.Checked;
                
                verifiedFolder = basic.ConfigFilePath;
            }
            catch (Exception ex) when (ex is ManagementKeyException || ex is IOException || ex is InvalidOperationException)
            {
                ManagementKeyUi.Error(ex);
            }
            finally
            {
                updatingManagementKeys = false;
            }
        }

        /// <summary>
        /// Ignores programmatic and unchecking events, validates the folder first, does nothing
        /// when the mode already matches, and redraws the radio buttons after a failed or cancelled
        /// change so they show the real mode.
        /// </summary>
        private void ManagementModeChanged(RadioButton radio, ManagementKeyMode mode)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode)
            {
                return;
            }

            if (updatingManagementKeys || !radio.Checked)
            {
                return;
            }
            if (!ValidateSelectedFolder())
            {
                ShowManagementKeyState();
                return;
            }
            if (mode == displayedKeyMode)
            {
                return;
            }
            if (!ConfigureManagementKey(mode, false))
            {
                ShowManagementKeyState();
            }
        }

        /// <summary>
        /// Refuses system-managed mode with HA on, reads the local settings with the folder from
        /// the text box, and works out whether the folder already holds a customer-protected key.
        /// </summary>
        private bool ConfigureManagementKey(ManagementKeyMode mode, bool rotate)
        {
            try
            {
                if (mode == ManagementKeyMode.SystemManaged && pchkHaOn.Checked)
                {
                    // A cluster can contain only one stable logical worker identity.
                    throw new ManagementKeyException(ManagementKeyUi.Text("Cluster"));
                }
                var basic = ReadLocalSettings();
                basic.ConfigFilePath = txtConfigFilePath.Text;
                var current = File.Exists(Path.Combine(basic.ConfigFilePath, "GardetraSystem.config"))
                    ? ManagementKeySettings.ReadExisting(basic) : null;
                bool customer = current != null && ClientIdProtection.IsProtected(current.MappingExecutionSettings.ClientId)
                    && ClientIdProtection.GetMode(current.MappingExecutionSettings.ClientId) == ManagementKeyMode.CustomerManaged;
                // register is true only for an existing customer key, customer mode and no
                // rotation; for example rotate true gives register false and the dialog's second
                // argument true.
                bool register = customer && mode == ManagementKeyMode.CustomerManaged && !rotate;
                using (var dialog = new ManagementKeyDialog(mode, customer && !register, register, false, false))
                {
                    // pendingKeyChange is assigned only through this callback; SaveValidatedData
                    // later commits it.
                    dialog.Verify = (selectedMode, oldKey, newKey) =>
                    {
                        pendingKeyChange = ManagementKeySettings.Prepare(basic, selectedMode, oldKey, newKey, register);
                    };
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return false;
                    }
                }
                // Redraws the radio buttons from the pending change's system settings.
                ShowManagementKeyState();
                return true;
            }
            catch (Exception ex) when (ex is ManagementKeyException || ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                ManagementKeyUi.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true without work for a nested call, during programmatic updates, or when the
        /// folder matches verifiedFolder ignoring case.
        /// </summary>
        private bool ValidateSelectedFolder()
        {
            if (validatingFolder || updatingManagementKeys ||
                string.Equals(txtConfigFilePath.Text, verifiedFolder, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            validatingFolder = true;
            // Folder and pending change are captured first so a failure can restore both.
            string previousFolder = verifiedFolder ?? OldWorkerAgentSetting.ConfigFilePath;
            var previousPending = pendingKeyChange;
            try
            {
                // Cleared so the basic settings for the new folder are built from disk or memory
                // rather than the previous folder's pending copy.
                pendingKeyChange = null;
                GardetraWorkerBasicSetting basic = GetWorkerBasictSetting();
                if (File.Exists(Path.Combine(basic.ConfigFilePath, "GardetraSystem.config")))
                {
                    GardetraSystemSettings settings = ManagementKeySettings.ReadExisting(basic);
                    // An unreadable file is accepted only if its client ID is customer-protected
                    // and the user enters the key; cancelling throws OperationCanceledException,
                    // which rolls back without a message.
                    if (!ManagementKeyUi.CanRead(settings))
                    {
                        if (!ClientIdProtection.IsProtected(settings.MappingExecutionSettings.ClientId) ||
                            ClientIdProtection.GetMode(settings.MappingExecutionSettings.ClientId) != ManagementKeyMode.CustomerManaged)
                        {
                            throw new ManagementKeyException(ManagementKeyUi.Text("RecoveryHelp"));
                        }
                        if (!ConfigureManagementKey(ManagementKeyMode.CustomerManaged, false))
                        {
                            throw new OperationCanceledException();
                        }
                    }
                }
                else if (ManagementKeySettings.HasConfigurationFiles(basic.ConfigFilePath))
                {
                    // Do not mistake a wrong folder for a fresh installation and create a second shared key.
                    throw ManagementKeyException.FromResource("SystemSettingsMissingInFolder");
                }
                // Accepted either because the file could be read or unlocked, or because the
                // folder holds no configuration files at all.
                verifiedFolder = txtConfigFilePath.Text;
                ShowManagementKeyState();
                return true;
            }
            catch (Exception ex) when (ex is OperationCanceledException || ex is ManagementKeyException || ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException || ex is ArgumentException)
            {
                // The folder text is restored with the flag set so its own Validated event does
                // not start another validation.
                pendingKeyChange = previousPending;
                updatingManagementKeys = true;
                txtConfigFilePath.Text = previousFolder;
                updatingManagementKeys = false;
                if (!(ex is OperationCanceledException))
                {
                    ManagementKeyUi.Error(ex);
                }
                // Redraws the key state for the restored folder.
                ShowManagementKeyState();
                return false;
            }
            finally
            {
                validatingFolder = false;
            }
        }

        /// <summary>
        /// The log folder is not validated when it is picked.
        /// </summary>
        private void btnLogFilePath_Click(object sender, EventArgs e)
        {
            StudioUtils.OpenDirectory(txtLogFilePath);
        }

        private void chkHaOn_CheckedChanged(object sender, EventArgs e)
        {
            SetHaVisible();
        }

        /// <summary>
        /// The HA group and the failover panel are shown only while HA is on.
        /// </summary>
        private void SetHaVisible()
        {
            gbHa.Visible = pchkHaOn.Checked;
            pnlFailoverPolicy.Visible = pchkHaOn.Checked;
        }

        /// <summary>
        /// Refreshes the HA panels after the HA picture check box is clicked.
        /// </summary>
        private void pchkHaOn_Click(object sender, EventArgs e)
        {
            SetHaVisible();
        }

        /// <summary>
        /// Visibility depends only on the HA check box, so this call just reapplies it.
        /// </summary>
        private void rbHaSecondary_CheckedChanged(object sender, EventArgs e)
        {
            SetHaVisible();
        }

        private void btnWorkerAgentList_Click(object sender, EventArgs e)
        {
            // Shows the agent list for the folder in the text box, even if it has not been saved
            // yet.
            var frm = new FrmWorkerAgentList(txtConfigFilePath.Text);
            frm.ShowDialog();
            frm.Dispose();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container before the base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Layout and text come from the form's resources; the event wiring here connects the
        /// handlers above, and rbHaPrimary starts checked so Primary is the default HA role.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWorkerAgentSetting));
            this.btnLogFilePath = new System.Windows.Forms.Button();
            this.btnConfigFilePath = new System.Windows.Forms.Button();
            this.txtLogFilePath = new System.Windows.Forms.TextBox();
            this.lblLogFilePath = new System.Windows.Forms.Label();
            this.txtConfigFilePath = new System.Windows.Forms.TextBox();
            this.lblConfigFilePath = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.txtWorkerAgentName = new System.Windows.Forms.TextBox();
            this.lblWorkerAgentName = new System.Windows.Forms.Label();
            this.lblAgentID = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.gbHa = new System.Windows.Forms.GroupBox();
            this.pnlFailoverPolicy = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtFailoverThreshold = new System.Windows.Forms.TextBox();
            this.LblFailoverThreshold = new System.Windows.Forms.Label();
            this.LblFailoverPolicy = new System.Windows.Forms.Label();
            this.rbHaSecondary = new System.Windows.Forms.RadioButton();
            this.rbHaPrimary = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pnlManagementKeys = new System.Windows.Forms.FlowLayoutPanel();
            this.rbSystemManagementKey = new System.Windows.Forms.RadioButton();
            this.rbCustomerManagementKey = new System.Windows.Forms.RadioButton();
            this.btnManagementKeyChange = new System.Windows.Forms.Button();
            this.lblSensitiveDataEncryption = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.pchkHaOn = new DataIntegratorStudio.Components.PictureCheckBox(this.components);
            this.btnWorkerAgentList = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblLogKeepDays = new System.Windows.Forms.Label();
            this.txtLogKeepDays = new System.Windows.Forms.TextBox();
            this.gbHa.SuspendLayout();
            this.pnlFailoverPolicy.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.pnlManagementKeys.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pchkHaOn)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnLogFilePath
            // 
            resources.ApplyResources(this.btnLogFilePath, "btnLogFilePath");
            this.btnLogFilePath.Name = "btnLogFilePath";
            this.btnLogFilePath.UseVisualStyleBackColor = true;
            this.btnLogFilePath.Click += new System.EventHandler(this.btnLogFilePath_Click);
            // 
            // btnConfigFilePath
            // 
            resources.ApplyResources(this.btnConfigFilePath, "btnConfigFilePath");
            this.btnConfigFilePath.Name = "btnConfigFilePath";
            this.btnConfigFilePath.UseVisualStyleBackColor = true;
            this.btnConfigFilePath.Click += new System.EventHandler(this.btnConfigFilePath_Click);
            // 
            // txtLogFilePath
            // 
            resources.ApplyResources(this.txtLogFilePath, "txtLogFilePath");
            this.txtLogFilePath.Name = "txtLogFilePath";
            // 
            // lblLogFilePath
            // 
            resources.ApplyResources(this.lblLogFilePath, "lblLogFilePath");
            this.lblLogFilePath.Name = "lblLogFilePath";
            // 
            // txtConfigFilePath
            // 
            resources.ApplyResources(this.txtConfigFilePath, "txtConfigFilePath");
            this.txtConfigFilePath.Name = "txtConfigFilePath";
            this.txtConfigFilePath.Validated += new System.EventHandler(this.txtConfigFilePath_Validated);
            // 
            // lblConfigFilePath
            // 
            resources.ApplyResources(this.lblConfigFilePath, "lblConfigFilePath");
            this.lblConfigFilePath.Name = "lblConfigFilePath";
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Image = global::DataIntegratorStudio.Properties.Resources.save;
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtWorkerAgentName
            // 
            resources.ApplyResources(this.txtWorkerAgentName, "txtWorkerAgentName");
            this.txtWorkerAgentName.Name = "txtWorkerAgentName";
            this.txtWorkerAgentName.Tag = "";
            // 
            // lblWorkerAgentName
            // 
            resources.ApplyResources(this.lblWorkerAgentName, "lblWorkerAgentName");
            this.lblWorkerAgentName.Name = "lblWorkerAgentName";
            // 
            // lblAgentID
            // 
            resources.ApplyResources(this.lblAgentID, "lblAgentID");
            this.lblAgentID.Name = "lblAgentID";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // gbHa
            // 
            this.gbHa.Controls.Add(this.pnlFailoverPolicy);
            this.gbHa.Controls.Add(this.rbHaSecondary);
            this.gbHa.Controls.Add(this.rbHaPrimary);
            resources.ApplyResources(this.gbHa, "gbHa");
            this.gbHa.Name = "gbHa";
            this.gbHa.TabStop = false;
            // 
            // pnlFailoverPolicy
            // 
            this.pnlFailoverPolicy.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlFailoverPolicy.Controls.Add(this.label2);
            this.pnlFailoverPolicy.Controls.Add(this.txtFailoverThreshold);
            this.pnlFailoverPolicy.Controls.Add(this.LblFailoverThreshold);
            this.pnlFailoverPolicy.Controls.Add(this.LblFailoverPolicy);
            resources.ApplyResources(this.pnlFailoverPolicy, "pnlFailoverPolicy");
            this.pnlFailoverPolicy.Name = "pnlFailoverPolicy";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtFailoverThreshold
            // 
            resources.ApplyResources(this.txtFailoverThreshold, "txtFailoverThreshold");
            this.txtFailoverThreshold.Name = "txtFailoverThreshold";
            this.txtFailoverThreshold.Tag = "";
            // 
            // LblFailoverThreshold
            // 
            resources.ApplyResources(this.LblFailoverThreshold, "LblFailoverThreshold");
            this.LblFailoverThreshold.Name = "LblFailoverThreshold";
            // 
            // LblFailoverPolicy
            // 
            this.LblFailoverPolicy.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.LblFailoverPolicy, "LblFailoverPolicy");
            this.LblFailoverPolicy.Name = "LblFailoverPolicy";
            // 
            // rbHaSecondary
            // 
            resources.ApplyResources(this.rbHaSecondary, "rbHaSecondary");
            this.rbHaSecondary.Name = "rbHaSecondary";
            this.rbHaSecondary.UseVisualStyleBackColor = true;
            this.rbHaSecondary.CheckedChanged += new System.EventHandler(this.rbHaSecondary_CheckedChanged);
            // 
            // rbHaPrimary
            // 
            resources.ApplyResources(this.rbHaPrimary, "rbHaPrimary");
            this.rbHaPrimary.Checked = true;
            this.rbHaPrimary.Name = "rbHaPrimary";
            this.rbHaPrimary.TabStop = true;
            this.rbHaPrimary.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblConfigFilePath);
            this.groupBox2.Controls.Add(this.txtConfigFilePath);
            this.groupBox2.Controls.Add(this.btnConfigFilePath);
            this.groupBox2.Controls.Add(this.pnlManagementKeys);
            this.groupBox2.Controls.Add(this.lblSensitiveDataEncryption);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // pnlManagementKeys
            // 
            resources.ApplyResources(this.pnlManagementKeys, "pnlManagementKeys");
            this.pnlManagementKeys.Controls.Add(this.rbSystemManagementKey);
            this.pnlManagementKeys.Controls.Add(this.rbCustomerManagementKey);
            this.pnlManagementKeys.Controls.Add(this.btnManagementKeyChange);
            this.pnlManagementKeys.Name = "pnlManagementKeys";
            // 
            // rbSystemManagementKey
            // 
            resources.ApplyResources(this.rbSystemManagementKey, "rbSystemManagementKey");
            this.rbSystemManagementKey.Name = "rbSystemManagementKey";
            this.rbSystemManagementKey.UseVisualStyleBackColor = true;
            this.rbSystemManagementKey.CheckedChanged += new System.EventHandler(this.rbSystemManagementKey_CheckedChanged);
            // 
            // rbCustomerManagementKey
            // 
            resources.ApplyResources(this.rbCustomerManagementKey, "rbCustomerManagementKey");
            this.rbCustomerManagementKey.Name = "rbCustomerManagementKey";
            this.rbCustomerManagementKey.UseVisualStyleBackColor = true;
            this.rbCustomerManagementKey.CheckedChanged += new System.EventHandler(this.rbCustomerManagementKey_CheckedChanged);
            // 
            // btnManagementKeyChange
            // 
            resources.ApplyResources(this.btnManagementKeyChange, "btnManagementKeyChange");
            this.btnManagementKeyChange.Name = "btnManagementKeyChange";
            this.btnManagementKeyChange.UseVisualStyleBackColor = true;
            this.btnManagementKeyChange.Click += new System.EventHandler(this.btnManagementKeyChange_Click);
            // 
            // lblSensitiveDataEncryption
            // 
            resources.ApplyResources(this.lblSensitiveDataEncryption, "lblSensitiveDataEncryption");
            this.lblSensitiveDataEncryption.Name = "lblSensitiveDataEncryption";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.pchkHaOn);
            this.groupBox3.Controls.Add(this.lblWorkerAgentName);
            this.groupBox3.Controls.Add(this.txtWorkerAgentName);
            this.groupBox3.Controls.Add(this.gbHa);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.lblAgentID);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // pchkHaOn
            // 
            this.pchkHaOn.ChangeValueOnClick = true;
            this.pchkHaOn.Checked = false;
            resources.ApplyResources(this.pchkHaOn, "pchkHaOn");
            this.pchkHaOn.Name = "pchkHaOn";
            this.pchkHaOn.TabStop = false;
            this.pchkHaOn.Click += new System.EventHandler(this.pchkHaOn_Click);
            // 
            // btnWorkerAgentList
            // 
            resources.ApplyResources(this.btnWorkerAgentList, "btnWorkerAgentList");
            this.btnWorkerAgentList.Name = "btnWorkerAgentList";
            this.btnWorkerAgentList.UseVisualStyleBackColor = true;
            this.btnWorkerAgentList.Click += new System.EventHandler(this.btnWorkerAgentList_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblLogKeepDays);
            this.groupBox1.Controls.Add(this.txtLogKeepDays);
            this.groupBox1.Controls.Add(this.lblLogFilePath);
            this.groupBox1.Controls.Add(this.btnLogFilePath);
            this.groupBox1.Controls.Add(this.txtLogFilePath);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // lblLogKeepDays
            // 
            resources.ApplyResources(this.lblLogKeepDays, "lblLogKeepDays");
            this.lblLogKeepDays.Name = "lblLogKeepDays";
            // 
            // txtLogKeepDays
            // 
            resources.ApplyResources(this.txtLogKeepDays, "txtLogKeepDays");
            this.txtLogKeepDays.Name = "txtLogKeepDays";
            // 
            // FrmWorkerAgentSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnWorkerAgentList);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnSave);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmWorkerAgentSetting";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmSystemFolderSetting_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmSystemFolderSetting_FormClosed);
            this.gbHa.ResumeLayout(false);
            this.gbHa.PerformLayout();
            this.pnlFailoverPolicy.ResumeLayout(false);
            this.pnlFailoverPolicy.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.pnlManagementKeys.ResumeLayout(false);
            this.pnlManagementKeys.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pchkHaOn)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
