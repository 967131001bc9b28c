/*
 * Loads the studio's settings and UI language, and recovers from management-key failures through a
 * modal dialog. ApplySavedLanguage reads the Language value under StudioEnvironmentSettings in
 * GardetraSystem.config and passes it to ApplyLanguage. LoadForStudio loops until loading
 * succeeds: it loads the local worker settings, applies the saved language, loads the system
 * settings and requires the management keys to be ready. On a handled failure it offers three
 * choices: register a key, choose a settings folder, or exit. The local variables basic and
 * persistSelectedFolder carry state across loop passes and into the Verify callback. Text resolves
 * UI strings, and DisplayMessage turns exceptions into those strings.
 */
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace DataIntegratorStudio.Common
{
    internal static class ManagementKeyUi
    {
        /// <summary>
        /// Blank input leaves the culture unchanged. An unknown name makes GetCultureInfo throw
        /// CultureNotFoundException, which is an ArgumentException.
        /// </summary>
        internal static void ApplyLanguage(string language)
        {
            if (string.IsNullOrWhiteSpace(language))
                return;
            CultureInfo culture = CultureInfo.GetCultureInfo(language);
            // Any Japanese culture becomes ja-JP; for example, both "ja" and "ja-JP" end up as
            // ja-JP.
            if (string.Equals(culture.TwoLetterISOLanguageName, "ja", StringComparison.OrdinalIgnoreCase))
                culture = CultureInfo.GetCultureInfo("ja-JP");
            Thread.CurrentThread.CurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            // Setting the defaults as well makes threads started afterwards use the same culture
            // as the current thread.
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
        }

        /// <summary>
        /// A blank folder or a missing config file returns without changing anything.
        /// </summary>
        internal static void ApplySavedLanguage(string folder)
        {
            if (string.IsNullOrWhiteSpace(folder))
                return;
            string file = Path.Combine(folder, "GardetraSystem.config");
            if (!File.Exists(file))
                return;
            try
            {
                // DTD processing is prohibited and no resolver is set, so no external entities or
                // DTDs are loaded.
                using (XmlReader root = XmlReader.Create(file, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    // Only the first StudioEnvironmentSettings element in the document is used.
                    if (!root.ReadToDescendant("StudioEnvironmentSettings"))
                        return;
                    // The subtree reader keeps the search inside that element, so a Language
                    // element elsewhere in the file is ignored.
                    using (XmlReader mapping = root.ReadSubtree())
                    {
                        if (mapping.ReadToDescendant("Language"))
                            ApplyLanguage(mapping.ReadElementContentAsString());
                    }
                }
            }
            catch (Exception error) when (error is IOException || error is UnauthorizedAccessException || error is XmlException || error is ArgumentException)
            {
                // Read failures and invalid culture names are only logged, and the current
                // language is kept.
                DataIntegratorUtils.log.Warn("Could not read the configured UI language.", error);
            }
        }

        internal static string Text(string name)
        {
            // The resource key is the prefix plus the name, so Text("Title") looks up
            // "ManagementKeyTitle". If that resource is missing, the name "Title" itself is
            // returned.
            return Properties.Resources.ResourceManager.GetString("ManagementKey" + name) ?? name;
        }

        internal static bool CanRead(GardetraSystemSettings settings)
        {
            // Only a ManagementKeyException means "unreadable" here. Any other exception
            // propagates to the caller.
            try { settings.MappingExecutionSettings.RequireSystemId(); return true; }
            catch (ManagementKeyException) { return false; }
        }

        internal static void Error(Exception error)
        {
            DataIntegratorUtils.log.Warn("Management-key operation failed.", error);
            // Logs the failure, then shows the localized verification-failed text followed by the
            // mapped detail message.
            MessageBox.Show(Text("VerificationFailed") + Environment.NewLine + DisplayMessage(error), Text("Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// The order of the checks matters. FileNotFoundException and DirectoryNotFoundException
        /// derive from IOException, so they must be tested before the general IOException case. A
        /// ManagementKeyException's own message is shown as is.
        /// </summary>
        internal static string DisplayMessage(Exception error)
        {
            if (error is ManagementKeyException)
                return error.Message;
            if (error is UnauthorizedAccessException)
                return Text("AccessDenied");
            if (error is FileNotFoundException || error is DirectoryNotFoundException)
                return Text("FileMissing");
            if (error is IOException)
                return Text("IoFailure");
            if (error is InvalidOperationException || error is XmlException)
                return Text("InvalidSettings");
            if (error is ArgumentException || error is NotSupportedException)
                return Text("InvalidPath");
            return Text("UnexpectedError");
        }

        internal static GardetraSystemSettings LoadForStudio()
        {
            return LoadForStudio(DataIntegratorUtils.GetWorkerBasicSettingFileName());
        }

        /// <summary>
        /// Returns only after settings load and the keys are ready. Exiting the recovery dialog
        /// throws OperationCanceledException instead.
        /// </summary>
        internal static GardetraSystemSettings LoadForStudio(string localSettingsPath)
        {
            // Stays null until the local file loads. After that it is reused, so a folder chosen
            // during recovery replaces the stored one on the next pass.
            GardetraWorkerBasicSetting basic = null;
            // Set when an existing folder is chosen, so the local file is rewritten only after the
            // full load with that folder succeeds.
            bool persistSelectedFolder = false;
            while (true)
            {
                try
                {
                    if (basic == null)
                        basic = DataIntegratorUtils.LoadWorkerBasicSettingForStudio(localSettingsPath);
                    ApplySavedLanguage(basic.ConfigFilePath);
                    GardetraSystemSettings settings = DataIntegratorUtils.LoadSystemSettingForStudio(basic, localSettingsPath);
                    basic = settings.WorkerBasicSetting;
                    // Throws when the keys are not ready, which sends control into the recovery
                    // dialog.
                    ManagementKeySettings.RequireReady(settings);
                    if (persistSelectedFolder)
                    {
                        // Writes the chosen folder to the local file, then stores a clone and
                        // rebinds the keys to it, so settings no longer share the instance in
                        // basic.
                        basic.WriteXml(localSettingsPath);
                        settings.WorkerBasicSetting = basic.Clone();
                        settings.MappingExecutionSettings.BindManagementKeys(settings.WorkerBasicSetting);
                    }
                    return settings;
                }
                catch (Exception error) when (error is ManagementKeyException || error is InvalidOperationException ||
                    error is IOException || error is UnauthorizedAccessException || error is ArgumentException ||
                    error is NotSupportedException)
                {
                    // The splash screen is hidden so the modal recovery dialog is not covered.
                    if (StudioUtils.splashScreen != null)
                        StudioUtils.splashScreen.Hide();
                    DataIntegratorUtils.log.Warn("Management-key settings could not be loaded.", error);
                    using (Form recovery = new Form
                    {
                        Name = "frmManagementKeyRecovery",
                        Text = Text("RecoveryTitle"),
                        StartPosition = FormStartPosition.CenterScreen,
                        ClientSize = new Size(650, 240),
                        FormBorderStyle = FormBorderStyle.FixedDialog,
                        MaximizeBox = false,
                        MinimizeBox = false
                    })
                    {
                        recovery.Controls.Add(new Label { Name = "lblRecoveryMessage", Text = Text("RecoveryHelp") + Environment.NewLine + Environment.NewLine + DisplayMessage(error), Location = new Point(20, 20), Size = new Size(610, 140) });
                        // Each button closes the dialog with its own result: Yes registers, Retry
                        // chooses a folder and Cancel exits. Closing the window or pressing Esc
                        // also gives Cancel.
                        Button register = new Button { Text = Text("Register"), Bounds = new Rectangle(20, 180, 225, 36), DialogResult = DialogResult.Yes };
                        Button choose = new Button { Text = Text("ChooseFolder"), Bounds = new Rectangle(255, 180, 225, 36), DialogResult = DialogResult.Retry };
                        Button exit = new Button { Text = Text("Exit"), Bounds = new Rectangle(490, 180, 140, 36), DialogResult = DialogResult.Cancel };
                        recovery.Controls.AddRange(new Control[] { register, choose, exit });
                        recovery.CancelButton = exit;
                        DialogResult action = recovery.ShowDialog();
                        if (action == DialogResult.Yes)
                        {
                            // basic is null when the local settings never loaded, so there is no
                            // folder to register a key against yet.
                            if (basic == null)
                            {
                                Error(new ManagementKeyException(Text("ChooseFolderFirst")));
                                continue;
                            }
                            try
                            {
                                GardetraSystemSettings selected = ManagementKeySettings.ReadExisting(basic);
                                // Register-only applies when the stored client id is protected in
                                // customer-managed mode.
                                bool registerOnly = ClientIdProtection.IsProtected(selected.MappingExecutionSettings.ClientId) &&
                                    ClientIdProtection.GetMode(selected.MappingExecutionSettings.ClientId) == ManagementKeyMode.CustomerManaged;
                                using (ManagementKeyDialog dialog = new ManagementKeyDialog(ManagementKeyMode.CustomerManaged, false, registerOnly, false, false))
                                {
                                    // No old key is passed to Prepare. The committed change's
                                    // local settings become basic, and because Commit already
                                    // wrote them, no later persist is needed.
                                    dialog.Verify = (mode, oldKey, newKey) =>
                                    {
                                        ManagementKeyChange change = ManagementKeySettings.Prepare(basic, mode, null, newKey, registerOnly);
                                        ManagementKeySettings.Commit(change, localSettingsPath);
                                        basic = change.LocalSettings;
                                        persistSelectedFolder = false;
                                    };
                                    dialog.ShowDialog();
                                }
                            }
                            catch (Exception assignment) when (assignment is ManagementKeyException || assignment is IOException || assignment is InvalidOperationException ||
                                assignment is UnauthorizedAccessException || assignment is ArgumentException)
                            { Error(assignment); }
                            // Whatever the key dialog returns, the loop retries the full load.
                            continue;
                        }
                        if (action == DialogResult.Retry)
                        {
                            using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = Text("ChooseFolder"), ShowNewFolderButton = true })
                            {
                                // Cancelling the folder browser re-runs the load with basic
                                // unchanged.
                                if (dialog.ShowDialog() != DialogResult.OK)
                                    continue;
                                // Works on a clone so that basic is untouched if validating the
                                // chosen folder fails.
                                GardetraWorkerBasicSetting selected = (basic ?? new GardetraWorkerBasicSetting()).Clone();
                                selected.ConfigFilePath = dialog.SelectedPath;
                                // A new worker agent ID is generated only when none exists.
                                if (string.IsNullOrEmpty(selected.WorkerAgentID))
                                    selected.WorkerAgentID = DataIntegratorUtils.GetNewID(DataIntegratorCommon.Common.CommonEnums.SettingFileType.WorkerAgent);
                                try
                                {
                                    // With no GardetraSystem.config present, the folder is treated as
                                    // new and created only after confirmation.
                                    if (!File.Exists(Path.Combine(selected.ConfigFilePath, "GardetraSystem.config")))
                                    {
                                        if (MessageBox.Show(Text("NewFolderConfirm"), Text("Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
                                            continue;
                                        // InitializeNew writes the new settings, and basic is then
                                        // reloaded from the local file it updated.
                                        ManagementKeySettings.InitializeNew(selected, localSettingsPath);
                                        basic = DataIntegratorUtils.LoadWorkerBasicSetting(localSettingsPath);
                                        persistSelectedFolder = false;
                                    }
                                    else
                                    {
                                        // Only checks that the existing folder can be read. It is
                                        // saved locally later, once the whole load passes.
                                        ManagementKeySettings.ReadExisting(selected);
                                        basic = selected;
                                        persistSelectedFolder = true;
                                    }
                                }
                                catch (Exception selection) when (selection is ManagementKeyException || selection is IOException || selection is UnauthorizedAccessException ||
                                    selection is InvalidOperationException || selection is XmlException)
                                { Error(selection); }
                            }
                            continue;
                        }
                    }
                    // Cancel is the only remaining result here, so exiting aborts the load for the
                    // caller.
                    throw new OperationCanceledException();
                }
            }
        }
    }
}
