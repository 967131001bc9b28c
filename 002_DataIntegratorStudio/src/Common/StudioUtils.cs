using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Component;
using DataIntegratorStudio.Components;
using DataIntegratorStudio.Properties;
using DataIntegratorStudio.Setting;
using DataIntegratorStudio.Tools;

namespace DataIntegratorStudio.Common
{
    internal static class StudioAuthenticationUi
    {
        internal static string LocalSettingsPath;

        private static string T(string key)
        {
            return StudioAuthenticationText.Get(key);
        }

        internal static bool Bootstrap()
        {
            var path = DataIntegratorUtils.GetWorkerBasicSettingFileName();
            // A cancellation ends startup quietly with false. Any other failure is shown first,
            // then false is returned.
            try
            {
                // The callback rejects inconsistent configuration. With GardetraSystem.config present,
                // the stored keys must yield a system ID. Configuration files without it are
                // rejected outright. A ManagementKeyException becomes
                // StudioAuthenticationException so ShowError picks the "Invalid" text rather than
                // "Io".
                StudioAuthentication.EnsureInitialized(path, () =>
                {
                    if (File.Exists(path))
                    {
                        var setting = DataIntegratorUtils.LoadWorkerBasicSetting(path);
                        if (File.Exists(Path.Combine(setting.ConfigFilePath, "GardetraSystem.config")))
                        {
                            try { ManagementKeySettings.ReadExisting(setting, path).MappingExecutionSettings.RequireSystemId();}
                            catch (ManagementKeyException) { throw new StudioAuthenticationException(); }
                        }
                        else if (ManagementKeySettings.HasConfigurationFiles(setting.ConfigFilePath)) throw new StudioAuthenticationException();
                    }
                    ManagementKeyUi.LoadForStudio(path);
                });
                // Set only after initialization succeeds. While it is null,
                // RequireReauthentication grants access and the menu item does nothing.
                LocalSettingsPath = path;
                ManagementKeyUi.ApplySavedLanguage(DataIntegratorUtils.LoadWorkerBasicSetting(path).ConfigFilePath);
                // reveal is false here so the prompt shows the startup wording.
                return RequireReauthentication(null, false);
            }
            catch (OperationCanceledException) { return false; }
            catch (Exception e) { ShowError(null, e); return false; }
        }

        internal static void ShowError(IWin32Window owner, Exception error)
        {
            // Every exception other than StudioAuthenticationException is reported with the "Io"
            // text.
            var key = error is StudioAuthenticationException ? "Invalid" : "Io";
            MessageBox.Show(owner, T(key), T("Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        internal static bool RequireReauthentication(IWin32Window owner, bool reveal = true)
        {
            if (LocalSettingsPath == null) return true;
            try
            {
                if (!StudioAuthentication.GetStatus(LocalSettingsPath).Enabled) return true;

                using (var dialog = new AuthenticationDialog(LocalSettingsPath, reveal))
                {
                    var accepted = dialog.ShowDialog(owner) == DialogResult.OK;
                    // Settings are reloaded whether the prompt was accepted or cancelled.
                    RefreshLocalSettings();
                    return accepted;
                }
            }
            catch (Exception e) { ShowError(owner, e); return false; }
        }

        internal static void RefreshLocalSettings()
        {
            // Does nothing until both the path and the system settings exist.
            if (LocalSettingsPath == null || StudioUtils.SystemSettings == null) return;
            StudioUtils.SystemSettings.WorkerBasicSetting = DataIntegratorUtils.LoadWorkerBasicSetting(LocalSettingsPath);
            StudioUtils.SystemSettings.MappingExecutionSettings?.BindManagementKeys(StudioUtils.SystemSettings.WorkerBasicSetting);
        }

        internal static void AddMenu(ToolStripMenuItem parent)
        {
            var user = new ToolStripMenuItem(T("Settings")) { Name = "MenuStudioAuthentication" };
            user.Click += (sender, args) =>
            {
                try
                {
                    // The path is read at click time, so the item can be added before Bootstrap
                    // runs.
                    if (LocalSettingsPath == null) return;
                    using (var dialog = new AuthenticationSettingsDialog(LocalSettingsPath)) dialog.ShowDialog(parent.GetCurrentParent()?.FindForm());
                    RefreshLocalSettings();
                }
                catch (Exception e) { ShowError(parent.GetCurrentParent()?.FindForm(), e); }
            };
            parent.DropDownItems.Add(new ToolStripSeparator());
            parent.DropDownItems.Add(user);
        }

        private static void Style(Form form, Size size)
        {
            form.Icon = Resources.gardetra32;
            form.Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 9F);
            form.Text = T("Title"); form.BackColor = Color.WhiteSmoke;
            form.AutoScaleMode = AutoScaleMode.Dpi;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false; form.MinimizeBox = false; form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent; form.ClientSize = size;
        }

        private static TextBox Secret(string name)
        {
            // MaxLength 0 lifts the box's own length cap. Length rules are applied by
            // ValidatePassword when a password is saved.
            return new TextBox { Name = name, UseSystemPasswordChar = true, Dock = DockStyle.Fill, MaxLength = 0 };
        }

        private static Button Button(string name, string text)
        {
            return new Button { Name = name, Text = text, Width = 110, Height = 32, Margin = new Padding(8) };
        }

        private static string Failure(StudioAuthenticationStatus status)
        {
            if (!status.IsLocked) return T("Wrong");
            // Remaining seconds are rounded up and never shown below 1. With 4.2 s left it shows
            // 5, and with 0 or less it still shows 1 while IsLocked holds. The message must begin
            // with the "Locked" text, because both dialogs recognise lock messages by that prefix
            // when clearing them.
            return T("Locked") + Math.Max(1, (int)Math.Ceiling((status.LockedUntilUtc - DateTime.UtcNow).TotalSeconds));
        }

        internal sealed class AuthenticationDialog : Form
        {
            private readonly string path;
            /// <summary>
            /// Once set, input stays disabled for the rest of the dialog's life. TextChanged and
            /// UpdateLock both check it.
            /// </summary>
            private bool fatal;
            private readonly TextBox password = Secret("txtStudioPassword");
            private readonly Label error = new Label { Name = "lblAuthenticationError", Dock = DockStyle.Fill, ForeColor = Color.Firebrick, AutoSize = true };
            private readonly Button accept = Button("btnAuthenticate", "OK");
            private readonly Timer timer = new Timer { Interval = 1000 };

            internal AuthenticationDialog(string path, bool reveal)
            {
                // Centred on the screen rather than on a parent, since the startup prompt is shown
                // without an owner.
                this.path = path; Style(this, new Size(610, 230)); StartPosition = FormStartPosition.CenterScreen;
                var layout = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(18), ColumnCount = 1, RowCount = 5 };
                layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 42F));
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
                layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
                layout.Controls.Add(new Label { Text = T(reveal ? "Reveal" : "Startup"), Dock = DockStyle.Fill }, 0, 0);
                layout.Controls.Add(password, 0, 1); layout.Controls.Add(error, 0, 2);
                layout.Controls.Add(new Label { Text = T("Support"), AutoSize = true, Dock = DockStyle.Fill }, 0, 3);
                var actions = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
                var cancel = Button("btnCancel", T("Cancel")); cancel.DialogResult = DialogResult.Cancel;
                actions.Controls.Add(cancel); actions.Controls.Add(accept); layout.Controls.Add(actions, 0, 4); Controls.Add(layout);
                AcceptButton = accept; CancelButton = cancel;
                accept.Click += (sender, args) => {
                    // Accept is disabled before the call to block a second submit. The password is
                    // cleared whatever the result, and the next typed character re-enables Accept.
                    try { accept.Enabled = false; var result = StudioAuthentication.Authenticate(path, password.Text); password.Clear();
                        // UpdateLock runs after a failure so that a lock started by this attempt
                        // disables input at once.
                        if (result.Success) { DialogResult = DialogResult.OK; Close(); } else { error.Text = Failure(result); UpdateLock(); password.Focus(); }
                    } catch (Exception e) { Fail(e); }
                };
                password.TextChanged += (sender, args) => { if (!fatal && password.Enabled) accept.Enabled = password.TextLength > 0; };
                // Each one-second tick refreshes the countdown and re-enables input when the lock
                // ends.
                timer.Tick += (sender, args) => UpdateLock();
                // The status is read before the timer starts, so an existing lock shows without
                // waiting a second.
                Shown += (sender, args) => { UpdateLock(); timer.Start(); password.Focus(); };
                FormClosed += (sender, args) => { timer.Stop(); password.Clear(); };
            }
            private void Fail(Exception failure)
            {
                fatal = true; timer.Stop(); error.Text = failure is StudioAuthenticationException ? T("Invalid") : T("Io");
                accept.Enabled = password.Enabled = false;
            }
            private void UpdateLock()
            {
                try
                {
                    var status = StudioAuthentication.GetStatus(path); password.Enabled = !status.IsLocked && !fatal;
                    accept.Enabled = password.Enabled && password.TextLength > 0;
                    // Only lock messages are cleared when the lock ends. A "Wrong" message stays.
                    if (status.IsLocked) error.Text = Failure(status);
                    else if (error.Text.StartsWith(T("Locked"), StringComparison.Ordinal)) error.Text = "";
                }
                catch (Exception e) { Fail(e); }
            }
            protected override void Dispose(bool disposing)
            {
                // The timer is not owned by a container, so it is disposed here.
                if (disposing) timer.Dispose();
                base.Dispose(disposing);
            }
        }

        internal sealed class AuthenticationSettingsDialog : Form
        {
            private readonly PictureCheckBox enabled;
            /// <summary>
            /// Owns the PictureCheckBox and is disposed together with the timer.
            /// </summary>
            private readonly System.ComponentModel.IContainer components = new System.ComponentModel.Container();
            private readonly Timer timer = new Timer { Interval = 1000 };
            private readonly TextBox current = Secret("txtCurrentPassword");
            private readonly TextBox next = Secret("txtNewPassword");
            private readonly TextBox confirm = Secret("txtConfirmPassword");
            private readonly Label error = new Label { Name = "lblAuthenticationError", ForeColor = Color.Firebrick, AutoSize = true, Dock = DockStyle.Fill };
            internal AuthenticationSettingsDialog(string path)
            {
                Style(this, new Size(650, 360));
                Text = T("Settings");
                var status = StudioAuthentication.GetStatus(path);
                enabled = new PictureCheckBox(components) { Name = "chkAuthenticationEnabled", Checked = status.Enabled, Size = new Size(43, 22), SizeMode = PictureBoxSizeMode.StretchImage, Anchor = AnchorStyles.Left, TabStop = false, Cursor = Cursors.Hand, AccessibleName = T("Enable") };
                var layout = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(18), ColumnCount = 2, RowCount = 7 };
                layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 235F)); layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                for (var i = 0; i < 4; i++) layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 38F)); layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 44F)); layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
                layout.Controls.Add(new Label { Name = "lblAuthenticationEnabled", Text = T("Enable"), AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
                layout.Controls.Add(enabled, 1, 0);
                var currentLabel = new Label { Text = T("Current"), AutoSize = true, Anchor = AnchorStyles.Left }; layout.Controls.Add(currentLabel, 0, 1);
                // The current-password field appears only if protection was on when the dialog
                // opened, so turning protection on needs no current password.
                layout.Controls.Add(current, 1, 1); current.Visible = currentLabel.Visible = status.Enabled;
                var nextLabel = new Label { Text = T("New"), AutoSize = true, Anchor = AnchorStyles.Left }; var confirmLabel = new Label { Text = T("Confirm"), AutoSize = true, Anchor = AnchorStyles.Left };
                layout.Controls.Add(nextLabel, 0, 2); layout.Controls.Add(next, 1, 2);
                layout.Controls.Add(confirmLabel, 0, 3); layout.Controls.Add(confirm, 1, 3);
                // The new and confirm fields are shown only while the switch is checked. It is
                // called once so the starting state matches.
                Action update = () => { confirm.Visible = confirmLabel.Visible = next.Visible = nextLabel.Visible = enabled.Checked; };
                enabled.Click += (sender, e) => update(); update();
                layout.Controls.Add(error, 0, 4); layout.SetColumnSpan(error, 2);
                layout.Controls.Add(new Label { Text = T("LengthHint") + Environment.NewLine + T("Support"), AutoSize = true }, 0, 5);
                layout.SetColumnSpan(layout.GetControlFromPosition(0, 5), 2);
                var actions = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
                var cancel = Button("btnCancel", T("Cancel")); cancel.DialogResult = DialogResult.Cancel;
                var save = Button("btnSaveAuthentication", T("Save"));
                actions.Controls.Add(cancel); actions.Controls.Add(save); layout.Controls.Add(actions, 0, 6); layout.SetColumnSpan(actions, 2);
                Controls.Add(layout);
                AcceptButton = save; CancelButton = cancel;
                save.Click += (sender, args) => {
                    try
                    {
                        // The match and password rules apply only when enabling. Turning
                        // protection off ignores the new and confirm fields.
                        if ((enabled.Checked && next.Text != confirm.Text)) { error.Text = T("Mismatch"); return; }
                        // A rule failure arrives as ArgumentException and its message is shown as
                        // is.
                        if (enabled.Checked) StudioAuthentication.ValidatePassword(next.Text);
                        // The finally block restores the button text and the error colour. It
                        // clears the "Saving" text unless an error replaced it, and IsDisposed
                        // covers the form already being gone.
                        error.ForeColor = SystemColors.HotTrack; error.Text = T("Saving"); save.Text = T("SavingButton");
                        using (new FormBusyScope(this))
                        {
                            // The current password is cleared after every attempt. On failure the
                            // new and confirm fields are kept, so only the current one needs
                            // retyping.
                            var result = StudioAuthentication.Configure(path, current.Text, enabled.Checked, next.Text); current.Clear();
                            // Save stays disabled while locked. The timer refresh enables it again
                            // once the lock ends.
                            if (!result.Success) { error.Text = Failure(result); save.Enabled = current.Enabled = !result.IsLocked; return; }
                            next.Clear(); confirm.Clear(); DialogResult = DialogResult.OK; Close();
                        }
                    }
                    catch (ArgumentException e) { error.Text = e.Message; }
                    catch (StudioAuthenticationException) { error.Text = T("Invalid"); save.Enabled = false; }
                    catch (IOException) { error.Text = T("Io"); }
                    catch (UnauthorizedAccessException) { error.Text = T("Io"); }
                    finally { if (!IsDisposed) { save.Text = T("Save"); error.ForeColor = Color.Firebrick; if (error.Text == T("Saving")) error.Text = ""; } }
                };
                // The local current holds the status and hides the field, while this.current is
                // the text box. A read failure stops the timer, so the error and the disabled Save
                // both stay.
                Action refresh = () => { try{ var current = StudioAuthentication.GetStatus(path); save.Enabled = this.current.Enabled = !current.IsLocked;
                        if (current.IsLocked) error.Text = Failure(current); else if (error.Text.StartsWith(T("Locked"), StringComparison.Ordinal)) error.Text = "";
                    } catch (Exception x) { error.Text = x is StudioAuthenticationException ? T("Invalid") : T("Io"); save.Enabled = false; timer.Stop(); } };
                timer.Tick += (sender, e) => refresh(); Shown += (sender, e) => { refresh(); timer.Start(); };
                FormClosed += (sender, args) => { timer.Stop(); current.Clear(); next.Clear(); confirm.Clear(); };
            }
            protected override void Dispose(bool disposing)
            {
                if (disposing) { timer.Dispose(); components.Dispose(); }
                base.Dispose(disposing);
            }
        }
    }

    /// <summary>
    /// Studio 共通処理。起動時に読み込んだ設定一覧を保持し、画面部品の共通設定・入力チェック・メッセージ表示を行う。
    /// </summary>
    internal static class StudioUtils
    {
        #region 共有データ（メイン画面が起動時に設定フォルダから読み込む）

        public static GardetraSystemSettings SystemSettings;
        public static LicenseSetting CurrentLicense = new LicenseSetting();
        public static WorkerAgentSetting CurrentWorkerAgentSetting = new WorkerAgentSetting();
        public static List<ConnectionTaskSetting> ConnectionSettingList = new List<ConnectionTaskSetting>();
        public static List<TableMappingSetting> TableMappingSettingList = new List<TableMappingSetting>();
        public static List<GroupSetting> GroupSettingList = new List<GroupSetting>();
        public static List<MailTemplateSetting> MailTemplateSettingList = new List<MailTemplateSetting>();
        public static List<WorkerAgentSetting> WorkerAgentSettingList = new List<WorkerAgentSetting>();
        public static List<ScheduleSetting> ScheduleSettingList = new List<ScheduleSetting>();
        /// <summary>
        /// 接続ごとのテーブル一覧のキャッシュ（GetTableList が使う）
        /// </summary>
        public static List<ConnectionTableList> ConnectionTableListList = new List<ConnectionTableList>();

        /// <summary>
        /// 起動中に表示するスプラッシュ画面。モーダルダイアログを出す前に隠す。
        /// </summary>
        public static Form splashScreen;

        /// <summary>
        /// ログ詳細画面（一つだけ開き、使い回す）
        /// </summary>
        public static FrmLogDetail frmDetail;

        #endregion

        #region メッセージ

        public static void ShowErrorMsg(string message)
        {
            MessageBox.Show(message, StudioConsts.SystemName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarningMsg(string message)
        {
            MessageBox.Show(message, StudioConsts.SystemName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ShowInfoMsg(string message)
        {
            MessageBox.Show(message, StudioConsts.SystemName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// はい／いいえの確認。はいのとき true。
        /// </summary>
        public static bool ShowConfirmMsg(string message)
        {
            return MessageBox.Show(message, StudioConsts.SystemName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public static DialogResult ShowConfirmMsgYesNoCancel(string message)
        {
            return MessageBox.Show(message, StudioConsts.SystemName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        #endregion

        #region 入力チェック（不備があればメッセージを出してその部品にフォーカスし、false を返す）

        private static bool Fail(Control control, string message)
        {
            ShowWarningMsg(message);
            control.Focus();
            return false;
        }

        public static bool IsTextBoxEntried(TextBox textBox, string message)
        {
            return !string.IsNullOrWhiteSpace(textBox.Text) || Fail(textBox, message);
        }

        public static bool IsRichTextBoxEntried(RichTextBox textBox, string message)
        {
            return !string.IsNullOrWhiteSpace(textBox.Text) || Fail(textBox, message);
        }

        public static bool IsTextBoxNumber(TextBox textBox, string message)
        {
            return int.TryParse(textBox.Text.Trim(), out _) || Fail(textBox, message);
        }

        /// <summary>
        /// 未選択（-1）と、先頭の空行の選択を未選択とみなす。
        /// </summary>
        public static bool IsComboBoxSelected(ComboBox comboBox, string message)
        {
            return (comboBox.SelectedIndex >= 0 && !string.IsNullOrWhiteSpace(comboBox.Text)) || Fail(comboBox, message);
        }

        public static bool IsTreeViewSelected(TreeView treeView, string message)
        {
            return treeView.SelectedNode != null || Fail(treeView, message);
        }

        public static bool IsCheckedListBoxSelected(CheckedListBox listBox, string message)
        {
            return listBox.CheckedItems.Count > 0 || Fail(listBox, message);
        }

        public static bool IsFileExists(TextBox textBox, string message)
        {
            return File.Exists(textBox.Text.Trim()) || Fail(textBox, message);
        }

        public static bool IsDirectoryExists(TextBox textBox, string message)
        {
            return Directory.Exists(textBox.Text.Trim()) || Fail(textBox, message);
        }

        #endregion

        #region 画面の共通設定

        /// <summary>
        /// 設定のフォント名。未設定のときは既定のフォント。
        /// </summary>
        public static string GetFontName()
        {
            string font = SystemSettings?.StudioEnvironmentSettings?.Font;
            return string.IsNullOrWhiteSpace(font) ? SystemFonts.DefaultFont.FontFamily.Name : font;
        }

        /// <summary>
        /// 配下の全コントロールのフォントを設定のフォントにする（サイズ・スタイルはそのまま）。
        /// </summary>
        public static void SetAllControlsFont(Control control)
        {
            string fontName = GetFontName();
            if (control.Font.Name != fontName)
                control.Font = new Font(fontName, control.Font.Size, control.Font.Style);
            foreach (Control child in control.Controls)
                SetAllControlsFont(child);
        }

        /// <summary>
        /// フォーム共通の設定。isDialog が true のときは親の中央に開き、タスクバーに出さない。
        /// </summary>
        public static void SetDefaultForm(Form form, bool isDialog = false)
        {
            form.Icon = Resources.gardetra32;
            form.AutoScaleMode = AutoScaleMode.Font;
            if (isDialog)
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowInTaskbar = false;
                form.MinimizeBox = false;
            }
            SetAllControlsFont(form);
        }

        /// <summary>
        /// 背景パネルをフォームのクライアント領域いっぱいに広げ、背景画像を敷いて最背面に置く。
        /// </summary>
        public static void SetFormBakcground(Form form, Panel background)
        {
            background.BackgroundImage = Resources.panelbackground;
            background.BackgroundImageLayout = ImageLayout.Stretch;
            background.Location = new Point(0, 0);
            background.Size = form.ClientSize;
            background.SendToBack();
        }

        /// <summary>
        /// 画面の作業領域に収まる大きさにする。
        /// </summary>
        public static void SetDefaultFormSize(Form form)
        {
            Rectangle area = Screen.FromControl(form).WorkingArea;
            form.Size = new Size(Math.Min(form.Width, area.Width), Math.Min(form.Height, area.Height));
        }

        /// <summary>
        /// 現在の大きさ（デザイン時の大きさ）を最小サイズにする。作業領域より大きくはしない。
        /// </summary>
        public static void SetDefaultFormMinSize(Form form)
        {
            Rectangle area = Screen.FromControl(form).WorkingArea;
            form.MinimumSize = new Size(Math.Min(form.Width, area.Width), Math.Min(form.Height, area.Height));
        }

        /// <summary>
        /// 処理中はフォームを操作不可にし、待機カーソルにする。
        /// </summary>
        public static void SetBusy(Form form, bool busy)
        {
            form.UseWaitCursor = busy;
            form.Enabled = !busy;
            Cursor.Current = busy ? Cursors.WaitCursor : Cursors.Default;
            if (busy) form.Refresh();
        }

        /// <summary>
        /// DisplayMember / ValueMember を設定済みのコンボボックスの共通設定。
        /// </summary>
        public static void SetDefaultBoundComboBox(ComboBox comboBox)
        {
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// 設定（GardetraSettings）の一覧をバインドしたコンボボックスは DisplayText を表示し ValueText を値とする。
        /// </summary>
        public static void SetDefaultCmboBox(ComboBox comboBox)
        {
            if (comboBox.DataSource is System.Collections.IEnumerable list && list.Cast<object>().FirstOrDefault() is GardetraSettings)
            {
                comboBox.DisplayMember = nameof(GardetraSettings.DisplayText);
                comboBox.ValueMember = nameof(GardetraSettings.ValueText);
            }
            SetDefaultBoundComboBox(comboBox);
        }

        private static string GetItemValue(ComboBox comboBox, object item)
        {
            if (item is ComboItem comboItem) return comboItem.Value;
            if (item is GardetraSettings setting) return setting.ValueText;
            if (comboBox.DataSource != null && !string.IsNullOrEmpty(comboBox.ValueMember))
                return Convert.ToString(TypeDescriptor.GetProperties(item)[comboBox.ValueMember]?.GetValue(item));
            return Convert.ToString(item);
        }

        /// <summary>
        /// 値が一致する項目を選択する。無いときは未選択（-1）にする。null は空文字として扱う。
        /// </summary>
        public static void SetComboBoxValue(ComboBox comboBox, string value)
        {
            value = value ?? string.Empty;
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                if ((GetItemValue(comboBox, comboBox.Items[i]) ?? string.Empty) == value)
                {
                    comboBox.SelectedIndex = i;
                    return;
                }
            }
            comboBox.SelectedIndex = -1;
        }

        /// <summary>
        /// スキーマ名とテーブル名が一致する TableInfo を選択する。
        /// </summary>
        public static void SetTableInfoComboBoxValue(ComboBox comboBox, string schemaName, string tableName)
        {
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                if (comboBox.Items[i] is TableInfo info
                    && (info.SchemaName ?? string.Empty) == (schemaName ?? string.Empty)
                    && (info.TableName ?? string.Empty) == (tableName ?? string.Empty))
                {
                    comboBox.SelectedIndex = i;
                    return;
                }
            }
            comboBox.SelectedIndex = -1;
        }

        /// <summary>
        /// 一覧表示用 DataGridView の共通設定。
        /// </summary>
        public static void SetDefaultDataGridView(DataGridView dgv, Color headerColor, bool allowAddRow = true, bool allowDeleteRow = false, bool autoResize = false)
        {
            dgv.AllowUserToAddRows = allowAddRow;
            dgv.AllowUserToDeleteRows = allowDeleteRow;
            dgv.AllowUserToResizeRows = false;
            dgv.RowHeadersVisible = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.BackgroundColor = StudioConsts.DgvBackgroundColor;
            dgv.GridColor = StudioConsts.DgvGridColor;
            dgv.BorderStyle = BorderStyle.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = headerColor;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = StudioConsts.DgvListForeColor;
            dgv.ColumnHeadersDefaultCellStyle.SelectionBackColor = headerColor;
            dgv.DefaultCellStyle.BackColor = StudioConsts.DgvListBackColor;
            dgv.DefaultCellStyle.ForeColor = StudioConsts.DgvListForeColor;
            dgv.DefaultCellStyle.SelectionBackColor = headerColor;
            dgv.DefaultCellStyle.SelectionForeColor = StudioConsts.DgvListSelectionForeColor;
            dgv.AutoSizeColumnsMode = autoResize ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
        }

        /// <summary>
        /// マッピング明細グリッドの共通設定（行の高さ・罫線）。
        /// </summary>
        public static void SetMappingDetailGridStyle(DataGridView dgv)
        {
            dgv.RowTemplate.Height = StudioConsts.DetailRowTemplateHeight;
            dgv.BackgroundColor = StudioConsts.DgvBackgroundColor;
            dgv.GridColor = StudioConsts.DgvGridColor;
            dgv.BorderStyle = BorderStyle.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.AllowUserToResizeRows = false;
        }

        /// <summary>
        /// マッピング画面の操作ボタンの共通設定。primary のボタンは強調色にする。
        /// </summary>
        public static void SetMappingActionButton(Button button, bool primary)
        {
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderColor = StudioConsts.DgvGridColor;
            button.BackColor = primary ? StudioConsts.ColorMapping : StudioConsts.DgvListBackColor;
            button.ForeColor = StudioConsts.DgvListForeColor;
            button.MinimumSize = new Size(96, 32);
            button.AutoSize = true;
            button.UseVisualStyleBackColor = false;
        }

        /// <summary>
        /// 一覧をバインドし直す。
        /// </summary>
        public static void BindDataGridViewDatasource(DataGridView dgv, object dataSource)
        {
            dgv.DataSource = null;
            dgv.DataSource = dataSource;
        }

        /// <summary>
        /// ValueText（ID）が一致する行を現在行にする。
        /// </summary>
        public static void SetDataGridViewCurrentRow(DataGridView dgv, string id)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.DataBoundItem is GardetraSettings setting && setting.ValueText == id)
                {
                    DataGridViewCell cell = row.Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
                    if (cell != null) dgv.CurrentCell = cell;
                    row.Selected = true;
                    return;
                }
            }
        }

        #endregion

        #region ファイル・フォルダ選択

        public static void OpenFile(TextBox textBox, string filter = null)
        {
            using (var dialog = new OpenFileDialog())
            {
                if (!string.IsNullOrEmpty(filter)) dialog.Filter = filter;
                if (File.Exists(textBox.Text))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(textBox.Text);
                    dialog.FileName = Path.GetFileName(textBox.Text);
                }
                if (dialog.ShowDialog() == DialogResult.OK) textBox.Text = dialog.FileName;
            }
        }

        public static void OpenDirectory(TextBox textBox)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (Directory.Exists(textBox.Text)) dialog.SelectedPath = textBox.Text;
                if (dialog.ShowDialog() == DialogResult.OK) textBox.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// 対象ファイル一覧（上限 FileListMaxCount 件）を表示する。
        /// </summary>
        public static void ShowTargetFileListInfo(GardetraFileInfo[] files)
        {
            files = files ?? new GardetraFileInfo[0];
            var text = new System.Text.StringBuilder();
            foreach (var file in files.Take(StudioConsts.FileListMaxCount))
                text.AppendLine(file.LastModifiedDate.ToString("yyyy/MM/dd HH:mm:ss") + "  " + file.FileName);
            if (files.Length > StudioConsts.FileListMaxCount)
                text.AppendLine("... (" + files.Length + ")");
            ShowInfoMsg(text.Length == 0 ? "0" : text.ToString());
        }

        #endregion

        #region HTML 表示

        public static string HtmlEncode(string text)
        {
            return System.Net.WebUtility.HtmlEncode(text ?? string.Empty);
        }

        /// <summary>
        /// 改行と空白を保ったまま HTML にする。
        /// </summary>
        public static string HtmlEncodePre(string text)
        {
            return HtmlEncode(text).Replace("\r\n", "\n").Replace("  ", "&nbsp; ").Replace("\n", "<br/>");
        }

        public static void navigeteHtml(WebBrowser webBrowser, string html)
        {
            webBrowser.DocumentText = html ?? string.Empty;
            // Mono の WebBrowser は描画エンジンが無く何も表示しないので、同じ位置の読み取り専用テキストにページの文字を出す
            if (Type.GetType("Mono.Runtime") == null || webBrowser.Parent == null) return;
            var text = webBrowser.Parent.Controls[webBrowser.Name + "Text"] as TextBox;
            if (text == null)
            {
                text = new TextBox { Name = webBrowser.Name + "Text", Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both,
                    BackColor = SystemColors.Window, Bounds = webBrowser.Bounds, Dock = webBrowser.Dock, Anchor = webBrowser.Anchor };
                webBrowser.Parent.Controls.Add(text);
                text.BringToFront();
                webBrowser.Visible = false;
            }
            string page = Regex.Replace(html ?? string.Empty, @"<(style|script|head)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            page = Regex.Replace(page, @"\s*\r?\n\s*", " ");
            page = Regex.Replace(page, @"</t[hd]>", "\t", RegexOptions.IgnoreCase);
            page = Regex.Replace(page, @"<br\s*/?>|</(tr|p|div|h\d|table)>", "\r\n", RegexOptions.IgnoreCase);
            page = System.Net.WebUtility.HtmlDecode(Regex.Replace(page, @"<[^>]*>", ""));
            text.Text = string.Join("\r\n", page.Split(new[] { "\r\n" }, StringSplitOptions.None).Select(l => l.Trim()).Where(l => l.Length > 0));
            text.Select(0, 0);
        }

        #endregion

        #region ツリー

        /// <summary>
        /// TreeNodeData を再帰的に TreeNode にして追加する。Tag に TreeNodeData を持たせる。
        /// </summary>
        public static void AddNodeToTreeView(TreeNodeData data, TreeNodeCollection nodes)
        {
            if (data == null) return;
            TreeNode node = nodes.Add(data.Name);
            node.Tag = data;
            if (data.Children == null) return;
            foreach (TreeNodeData child in data.Children)
                AddNodeToTreeView(child, node.Nodes);
        }

        /// <summary>
        /// テキストと階層（Level）が一致する最初のノード。無ければ null。
        /// </summary>
        public static TreeNode FindTreeViewNodeByName(TreeNodeCollection nodes, string name, int depth)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Text == name && node.Level == depth) return node;
                TreeNode found = FindTreeViewNodeByName(node.Nodes, name, depth);
                if (found != null) return found;
            }
            return null;
        }

        public static TreeNode GetXMLFileSelectedNode(TreeView treeView)
        {
            return treeView.SelectedNode;
        }

        #endregion

        #region 設定

        public static CommonEnums.DatabaseType GetDatabaseTypeFromString(string text)
        {
            return Enum.TryParse(text, true, out CommonEnums.DatabaseType type) ? type : CommonEnums.DatabaseType.Unknown;
        }

        /// <summary>
        /// RDB の接続だけを返す。
        /// </summary>
        public static List<ConnectionTaskSetting> GetLstConnnectionSettingRdb(List<ConnectionTaskSetting> list)
        {
            return list.Where(c => DataIntegratorUtils.IsDatabaseTypeRDB(c.DbType)).ToList();
        }

        /// <summary>
        /// マッピング先に選べる接続（OData は読み取り専用なので除く）。
        /// </summary>
        public static List<ConnectionTaskSetting> GetLstConnnectionSettingTo(List<ConnectionTaskSetting> list)
        {
            return list.Where(c => !DataIntegratorUtils.IsDatabaseTypeOdata(c.DbType)).ToList();
        }

        /// <summary>
        /// 追加・マージの SQL を作れる接続先（TableMappingSetting.GetAppendSql と同じ範囲）。
        /// </summary>
        public static bool IsDataBaseAutoMergeAppendEnabled(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            return dbType == CommonEnums.DatabaseType.Oracle
                || dbType == CommonEnums.DatabaseType.SQLServer
                || dbType == CommonEnums.DatabaseType.MySQL
                || dbType == CommonEnums.DatabaseType.PostgreSQL
                || dbProductName == CommonEnums.DataSourceProductName.BigQuery
                || dbProductName == CommonEnums.DataSourceProductName.Snowflake;
        }

        /// <summary>
        /// ステージング表を一時表で作れる接続先（TableMappingSetting.GetCreateStagingTableSql が一時表を作るもの）。
        /// </summary>
        public static bool IsTempStagingTableSupported(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            return dbType == CommonEnums.DatabaseType.Oracle || dbType == CommonEnums.DatabaseType.PostgreSQL;
        }

        /// <summary>
        /// グループの一覧を、種類ごとの対象グループだけにしてコンボボックスにバインドする。先頭は「グループなし」の空行。
        /// </summary>
        public static void LoadGroupList(CommonEnums.SettingFileType type, BindingList<GroupSetting> list, ComboBox comboBox)
        {
            IEnumerable<GroupSetting> groups = GroupSettingList ?? new List<GroupSetting>();
            switch (type)
            {
                case CommonEnums.SettingFileType.Connection: groups = groups.Where(g => g.IsConnectionTarget); break;
                case CommonEnums.SettingFileType.Mapping: groups = groups.Where(g => g.IsMappingTarget); break;
                case CommonEnums.SettingFileType.Schedule: groups = groups.Where(g => g.IsSchedulerTarget); break;
            }
            list = new BindingList<GroupSetting>(groups.ToList());
            list.Insert(0, new GroupSetting());
            comboBox.DataSource = list;
            SetDefaultCmboBox(comboBox);
        }

        /// <summary>
        /// 接続・マッピング・スケジュールのどれかが使っているグループなら true。message に使用先の名前を入れる。
        /// </summary>
        public static bool IsGroupBeenUsing(string groupId, ref string message)
        {
            // 画面で保存したばかりの設定も見るため、一覧は設定フォルダから読み直す
            string configPath = SystemSettings.WorkerBasicSetting.ConfigFilePath;
            var users = new List<string>();
            users.AddRange(DataIntegratorUtils.LoadConnectionSettingList(configPath).Where(x => x.GroupID == groupId).Select(x => x.ConnectionName));
            users.AddRange(DataIntegratorUtils.LoadMappingSettingList(configPath).Where(x => x.GroupID == groupId).Select(x => x.MappingName));
            users.AddRange(DataIntegratorUtils.LoadScheduleSettingList(configPath).Where(x => x.GroupID == groupId).Select(x => x.ScheduleName));
            message = string.Join(Environment.NewLine, users);
            return users.Count > 0;
        }

        /// <summary>
        /// マッピングの成功時・失敗時・データなし時の処理が使っているメールテンプレートなら true。message にマッピング名を入れる。
        /// </summary>
        public static bool IsMailTempleteBeenUsing(string mailTemplateId, ref string message)
        {
            var users = TableMappingSettingList
                .Where(x => new[] { x.ProcessorOnSuccess, x.ProcessorOnFailure, x.ProcessorOnNoData }
                    .Any(p => p != null && p.ProcessorMailTemplateID == mailTemplateId))
                .Select(x => x.MappingName)
                .ToList();
            message = string.Join(Environment.NewLine, users);
            return users.Count > 0;
        }

        /// <summary>
        /// 設定ファイル（&lt;ID&gt;.config）を削除する。
        /// </summary>
        public static void DeleteSettingFile(string configFilePath, CommonEnums.SettingFileType type, string id)
        {
            string fileName = DataIntegratorUtils.GetSettingFileName(configFilePath, type, id);
            if (File.Exists(fileName)) File.Delete(fileName);
        }

        /// <summary>
        /// 接続のテーブル一覧。キャッシュ（ConnectionTableListList と設定フォルダの ConnectionTableList）にあればそれを使い、
        /// 無いときか forceRefreshFromDB のときは DB から取得してキャッシュを更新する。
        /// </summary>
        public static void GetTableList(string connectionId, List<ConnectionTableList> cache, ref List<TableInfo> tables,
            DatabaseAccess access, bool includeViews, bool showAllSchemas, string configFilePath, bool forceRefreshFromDB = false)
        {
            string fileName = DataIntegratorUtils.GetSettingFileName(configFilePath, CommonEnums.SettingFileType.ConnectionTableList, connectionId);
            ConnectionTableList cached = cache.Find(x => x.ConnectionID == connectionId);
            if (cached == null && !forceRefreshFromDB && File.Exists(fileName))
            {
                cached = (ConnectionTableList)GardetraSettings.LoadFromXml(fileName, typeof(ConnectionTableList));
                if (cached != null) cache.Add(cached);
            }
            if (cached != null && !forceRefreshFromDB)
            {
                tables = cached.TableList.Where(t => includeViews || !t.IsView).ToList();
                return;
            }

            var fetched = new List<TableInfo>();
            access.GetTableList(ref fetched, includeViews, showAllSchemas);
            if (cached == null)
            {
                cached = new ConnectionTableList { ConnectionID = connectionId };
                cache.Add(cached);
            }
            cached.TableList = fetched;
            cached.WriteToXml(fileName, typeof(ConnectionTableList), CurrentWorkerAgentSetting?.WorkerAgentID);
            tables = fetched.ToList();
        }

        /// <summary>
        /// マージキーの設定画面を開く。OK のとき設定を差し替えて true。
        /// </summary>
        public static bool ShowMergeSetting(ref TableMappingSetting tableMappingSetting)
        {
            using (var form = new FrmMappingMergeKeyDetail())
            {
                form.SetMappingSetting(tableMappingSetting);
                if (form.ShowDialog() != DialogResult.OK) return false;
                tableMappingSetting = form.GetTableMappingSetting();
                return true;
            }
        }

        #endregion
    }

    // SqlChangeDetector / StudioConsts / StudioEnums / StudioSalesforceUtils と重複（各クラスのファイルをビルドに使う）
#if STUDIO_UTILS_REPEATS
    class SqlChangeDetector
    {
        public static bool ShouldRefreshMetadata(string oldSql, string newSql)
        {
            // An empty or null query on either side always forces a reload.
            if (string.IsNullOrEmpty(oldSql) || string.IsNullOrEmpty(newSql)) return true;

            string oldSqlNormalized = NormalizeSql(oldSql);
            string newSqlNormalized = NormalizeSql(newSql);

            if (oldSqlNormalized == newSqlNormalized) return false;

            // Runs before the narrower checks, so any script-like text forces a reload. " MERGE "
            // and " EXEC " need a leading space, so a statement that begins with EXEC is not
            // caught here and reaches the procedure comparison below, while anything containing
            // "EXECUTE " always reloads.
            if (IsComplexSql(oldSqlNormalized) || IsComplexSql(newSqlNormalized))
                return true;

            if (IsSimpleSelect(oldSqlNormalized) && IsSimpleSelect(newSqlNormalized))
                return IsSelectColumnChanged(oldSqlNormalized, newSqlNormalized);

            if (IsStoredProcedure(oldSqlNormalized) && IsStoredProcedure(newSqlNormalized))
                return GetProcedureName(oldSqlNormalized) != GetProcedureName(newSqlNormalized);

            // Pairs that both start with a plain SELECT have already returned, so this is reached
            // only when at least one side starts some other way.
            if (IsFunctionCall(oldSqlNormalized) && IsFunctionCall(newSqlNormalized))
                return GetFunctionName(oldSqlNormalized) != GetFunctionName(newSqlNormalized);

            // Mixed or unrecognised kinds always reload.
            return true;
        }

        /// <summary>
        /// Comments are removed before whitespace is collapsed and case is folded, so edits to
        /// comments, spacing, line breaks or letter case alone compare equal. Example: "select
        /// a\r\n from t -- x" becomes "SELECT A FROM T".
        /// </summary>
        private static string NormalizeSql(string sql)
        {
            sql = Regex.Replace(sql, @"--.*?$", "", RegexOptions.Multiline);
            sql = Regex.Replace(sql, @"/\*.*?\*/", "", RegexOptions.Singleline);
            sql = sql.Replace(Environment.NewLine, " ");
            sql = Regex.Replace(sql, @"\s+", " ");
            return sql.Trim().ToUpper();
        }

        private static bool IsComplexSql(string sql)
        {
            return sql.Contains("DECLARE ") ||
                   sql.Contains("INSERT ") ||
                   sql.Contains("UPDATE ") ||
                   sql.Contains("DELETE ") ||
                   sql.Contains(" MERGE ") ||
                   sql.Contains(" EXEC ") ||
                   sql.Contains("EXECUTE ");
        }

        private static bool IsSimpleSelect(string sql)
        {
            return sql.StartsWith("SELECT ") && !IsComplexSql(sql);
        }

        private static bool IsSelectColumnChanged(string oldSql, string newSql)
        {
            // A star list can't be compared by text, so it always reloads.
            if (oldSql.Contains("SELECT *") || newSql.Contains("SELECT *"))
                return true;

            // The lazy match stops at the first FROM, so only the column list is compared.
            // Example: "SELECT A, B FROM T" and "SELECT A, B FROM U WHERE X = 1" both give "A, B",
            // so there is no reload.
            string pattern = @"^SELECT\s+(.+?)\s+FROM";
            var oldMatch = Regex.Match(oldSql, pattern, RegexOptions.Singleline);
            var newMatch = Regex.Match(newSql, pattern, RegexOptions.Singleline);

            // A SELECT without a FROM can't be compared, so it reloads.
            if (!oldMatch.Success || !newMatch.Success)
                return true;

            return oldMatch.Groups[1].Value != newMatch.Groups[1].Value;
        }

        private static bool IsStoredProcedure(string sql)
        {
            return Regex.IsMatch(sql, @"^\s*(EXEC|EXECUTE)\s+", RegexOptions.IgnoreCase);
        }

        private static string GetProcedureName(string sql)
        {
            var match = Regex.Match(sql, @"^\s*(EXEC|EXECUTE)\s+([A-Z0-9_\.\[\]]+)", RegexOptions.IgnoreCase);
            // Falls back to the whole text. Identical statements have already returned, so an
            // unparsed pair compares unequal and reloads.
            return match.Success ? match.Groups[2].Value : sql;
        }

        private static bool IsFunctionCall(string sql)
        {
            return Regex.IsMatch(sql, @"SELECT\s+.*\s+FROM\s+[A-Z0-9_.]+\s*\(", RegexOptions.IgnoreCase);
        }

        private static string GetFunctionName(string sql)
        {
            var match = Regex.Match(sql, @"FROM\s+([A-Z0-9_.]+)\s*\(", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value : sql;
        }
    }



    public class StudioConsts
    {
        public const string SystemName = "Simple data integrator";
        public static Color ColorConnection = Color.FromArgb(232, 242, 255);
        public static Color ColorMapping = Color.FromArgb(234, 247, 234);
        public static Color ColorSchedule = Color.FromArgb(255, 243, 230);
        public static Color ColorLog = Color.FromArgb(202, 234, 230);
        public static Color ColorGroup = Color.FromArgb(226, 238, 238);
        public const int DefaultViewDataMaxRows = 200;
        public static Color ColorList = Color.FromArgb(202, 234, 230);

        public static Color DgvListSelectionForeColor = Color.FromArgb(10, 10, 10);
        public static Color DgvListForeColor = Color.FromArgb(20, 20, 20);
        public static Color DgvListBackColor = Color.White;
        public static Color DgvListHeaderColor = Color.FromArgb(249, 250, 251);
        public static Color DgvBackgroundColor = Color.FromArgb(245, 247, 250);
        public static Color DgvGridColor = Color.WhiteSmoke;
        public const int FileListMaxCount = 30;


        public static Color ColorCurrentAgent = Color.FromArgb(226, 238, 238);

        public const int DetailRowTemplateHeight = 32;

        public static DateTime DateTimeDummy = new DateTime(2000, 1, 1);

        public static Color BackColorFrom = Color.FromArgb(245, 250, 255);
        public static Color BackColorTo = Color.FromArgb(247, 252, 247);
        public const string jaJP = "ja-JP";

    }

    public class StudioEnums
    {
        public enum EditMode
        {
            /// <summary>
            /// Numbering starts at 1, so an unset value (0) is neither New nor Edit.
            /// </summary>
            New = 1,
            Edit = 2
        }
    }

    class StudioSalesforceUtils
    {
        public static void BindSalesforceIdColumnCombo(
        ComboBox cbSalesforceIdColumnName, List<TableColumnInfo> columnsList, string saved, bool showSalesforceId)
        {
            // The source is cleared first so the member names are set while no list is bound.
            cbSalesforceIdColumnName.DataSource = null;
            cbSalesforceIdColumnName.DisplayMember = "ColumnName";
            cbSalesforceIdColumnName.ValueMember = "ColumnName";

            // A null column list is treated as empty.
            var sourceList = columnsList ?? new List<TableColumnInfo>();

            // When hidden, "Id" is dropped regardless of case.
            if (!showSalesforceId)
            {
                sourceList = sourceList
                    .Where(c => !string.Equals(c?.ColumnName, "Id", StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }

            // Copied so the blank row never goes into the caller's list when no filter ran.
            var comboList = sourceList.ToList();
            // The blank first row lets the user choose no column.
            comboList.Insert(0, new TableColumnInfo { ColumnName = "" });

            cbSalesforceIdColumnName.DataSource = comboList;

            // The saved name is matched ignoring case. An empty saved value selects the blank row.
            var selected = comboList.FirstOrDefault(c =>
                string.Equals(c.ColumnName, saved, StringComparison.OrdinalIgnoreCase));

            cbSalesforceIdColumnName.SelectedItem = selected;
            // A null or unknown saved name leaves nothing selected.
            if (selected == null) cbSalesforceIdColumnName.SelectedIndex = -1;
        }

    }
#endif
}
