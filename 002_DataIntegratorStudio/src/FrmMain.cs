/*
 * Builds the main window and its menu in code. Create shows a splash, loads the system settings
 * and then every setting list into StudioUtils' shared static fields, and returns null when the
 * load is cancelled or fails; the splash closes when the form is first shown. Each menu entry is
 * made by Item, which shows the form a factory returns as a modal dialog, disposes it and then
 * reloads all setting lists. Other menus, such as the connection submenu that is rebuilt on every
 * opening, therefore see saved changes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;
using DataIntegratorStudio.Setting;
using DataIntegratorStudio.Tools;

namespace DataIntegratorStudio
{
    /// <summary>
    /// メイン画面。メニューから各画面を開く。起動時と各画面を閉じた後に、設定フォルダから設定一覧を読み直す。
    /// </summary>
    public class FrmMain : Form
    {
        /// <summary>
        /// Kept as a field so the constructor can both set it as MainMenuStrip and add it to
        /// Controls.
        /// </summary>
        private readonly MenuStrip menu = new MenuStrip { Name = "menuMain" };

        /// <summary>
        /// スプラッシュを出して設定を読み込み、メイン画面を作る。管理キー画面で終了を選ぶと null。
        /// </summary>
        internal static FrmMain Create()
        {
            // The splash is shown and DoEvents runs once so it can paint before the settings load
            // blocks the UI thread.
            StudioUtils.splashScreen = CreateSplash();
            StudioUtils.splashScreen.Show();
            Application.DoEvents();
            try
            {
                StudioUtils.SystemSettings = ManagementKeyUi.LoadForStudio(StudioAuthenticationUi.LocalSettingsPath);
                LoadSettingLists();
                return new FrmMain();
            }
            catch (OperationCanceledException)
            {
                // A cancelled load ends quietly with no message; Program.Main exits because Create
                // returned null.
                CloseSplash();
                return null;
            }
            catch (Exception e)
            {
                // Any other failure is shown to the user and also yields null.
                CloseSplash();
                StudioUtils.ShowErrorMsg(e.Message);
                return null;
            }
        }

        /// <summary>
        /// StudioUtils が持つ設定一覧を設定フォルダから読み込む。
        /// </summary>
        internal static void LoadSettingLists()
        {
            // Every list is read from the ConfigFilePath folder of the worker basic setting, so
            // SystemSettings must already be loaded before this call.
            GardetraWorkerBasicSetting basic = StudioUtils.SystemSettings.WorkerBasicSetting;
            string configPath = basic.ConfigFilePath;
            StudioUtils.ConnectionSettingList = DataIntegratorUtils.LoadConnectionSettingList(configPath);
            StudioUtils.TableMappingSettingList = DataIntegratorUtils.LoadMappingSettingList(configPath);
            StudioUtils.GroupSettingList = DataIntegratorUtils.LoadGroupSettingList(configPath);
            StudioUtils.MailTemplateSettingList = DataIntegratorUtils.LoadMailTemplateSettingList(configPath);
            StudioUtils.WorkerAgentSettingList = DataIntegratorUtils.LoadWorkerAgentSettingList(configPath);
            StudioUtils.ScheduleSettingList = DataIntegratorUtils.LoadScheduleSettingList(configPath);
            // If no saved agent matches the configured WorkerAgentID, a new setting carrying only
            // that ID is used, so CurrentWorkerAgentSetting is not null after this call.
            StudioUtils.CurrentWorkerAgentSetting = StudioUtils.WorkerAgentSettingList.FirstOrDefault(x => x.WorkerAgentID == basic.WorkerAgentID)
                ?? new WorkerAgentSetting { WorkerAgentID = basic.WorkerAgentID };
            // A null license result is replaced by an empty LicenseSetting, so CurrentLicense is
            // not null after this call.
            StudioUtils.CurrentLicense = LicenseSetting.LoadFromLicFile(basic.LicenseNo, DataIntegratorUtils.GetLicenseFileName()) ?? new LicenseSetting();
        }

        private static Form CreateSplash()
        {
            var splash = new Form
            {
                Name = "frmSplash",
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                Size = new Size(420, 160),
                BackColor = StudioConsts.ColorConnection,
            };
            splash.Controls.Add(new Label { Text = StudioConsts.SystemName, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(SystemFonts.DefaultFont.FontFamily, 14F) });
            return splash;
        }

        private static void CloseSplash()
        {
            // Returns at once when no splash is open, so both the error paths and the Shown
            // handler can call it; clearing the field below marks the splash as gone.
            if (StudioUtils.splashScreen == null) return;
            StudioUtils.splashScreen.Close();
            StudioUtils.splashScreen.Dispose();
            StudioUtils.splashScreen = null;
        }

        private FrmMain()
        {
            Name = "FrmMain";
            Text = StudioConsts.SystemName;
            Size = new Size(800, 480);
            StartPosition = FormStartPosition.CenterScreen;
            MainMenuStrip = menu;

            var file = new ToolStripMenuItem(Resources.MenuFile) { Name = "menuFile" };
            var exit = new ToolStripMenuItem(Resources.MenuExit) { Name = "menuExit" };
            exit.Click += (sender, e) => Close();
            file.DropDownItems.Add(exit);

            var settings = new ToolStripMenuItem(Resources.MenuSettings) { Name = "menuSettings" };
            // 接続設定は新規作成と、保存済みの接続ごとの編集（開くたびに一覧から作り直す）
            var connection = new ToolStripMenuItem(Resources.MenuConnection) { Name = "menuConnection" };
            // A placeholder entry gives the item a dropdown to open; the DropDownOpening handler
            // clears it before adding the real entries.
            connection.DropDownItems.Add(new ToolStripMenuItem());
            connection.DropDownOpening += (sender, e) =>
            {
                // The submenu is rebuilt from ConnectionSettingList on every opening. Item reloads
                // that list after each dialog closes, so added or deleted connections appear
                // without a restart.
                connection.DropDownItems.Clear();
                connection.DropDownItems.Add(Item("menuConnectionNew", Resources.MenuNewConnection, () => new DataIntegratorStudio.setting.FrmConnection()));
                foreach (var setting in StudioUtils.ConnectionSettingList)
                {
                    // Item names include the ConnectionID, so each saved connection's entries have
                    // distinct names.
                    var saved = new ToolStripMenuItem(setting.ConnectionName) { Name = "menuConnection_" + setting.ConnectionID };
                    saved.DropDownItems.Add(Item("menuConnectionEdit_" + setting.ConnectionID, Resources.MenuEdit,
                        () => new DataIntegratorStudio.setting.FrmConnection { ConnTaskSetting = setting }));
                    // DeleteConnection opens no form and returns null, so Item shows nothing and
                    // only reloads the lists.
                    saved.DropDownItems.Add(Item("menuConnectionDelete_" + setting.ConnectionID, Resources.MenuDelete, () => DeleteConnection(setting)));
                    connection.DropDownItems.Add(saved);
                }
            };
            settings.DropDownItems.Add(connection);
            settings.DropDownItems.Add(Item("menuMapping", Resources.MenuMapping, () => new FrmMapping()));
            // OpenSelectedMappings shows its dialogs itself and returns null, so Item only reloads
            // the lists afterwards.
            settings.DropDownItems.Add(Item("menuMappingSelect", Resources.MenuMappingSelect, () => OpenSelectedMappings(mapping => new FrmMapping { TableMapping = mapping })));
            settings.DropDownItems.Add(Item("menuMailSetting", Resources.MenuMailSetting, () => new FrmMailSetting()));
            settings.DropDownItems.Add(Item("menuWorkerAgentSetting", Resources.MenuWorkerAgentSetting, () => new FrmWorkerAgentSetting()));
            settings.DropDownItems.Add(Item("menuScheduleIncrementalSettings", Resources.MenuScheduleIncrementalSettings, CreateScheduleIncrementalSettings));
            StudioAuthenticationUi.AddMenu(settings);

            var tools = new ToolStripMenuItem(Resources.MenuTools) { Name = "menuTools" };
            tools.DropDownItems.Add(Item("menuViewSchedule", Resources.MenuViewSchedule, () => new FrmViewSchedule()));
            tools.DropDownItems.Add(Item("menuLogViewer", Resources.MenuLogViewer, () => new FrmLogViewer()));
            tools.DropDownItems.Add(Item("menuMappingDetailView", Resources.MenuMappingDetailView, () => OpenSelectedMappings(mapping => new FrmMappingDetailView { TableMappingSettingView = mapping })));
            tools.DropDownItems.Add(Item("menuImportConfigs", Resources.MenuImportConfigs, CreateImportConfigs));
            tools.DropDownItems.Add(Item("menuLicense", Resources.MenuLicense, () => new FrmLicense()));

            menu.Items.AddRange(new ToolStripItem[] { file, settings, tools });
            Controls.Add(menu);
            StudioUtils.SetDefaultForm(this);

            // The splash stays on screen until the main window is first shown.
            Shown += (sender, e) => CloseSplash();
        }

        /// <summary>
        /// マッピング一覧で選んだ（チェックした）マッピングを、一つずつ open が作る画面（マッピング画面・概要）で開く。選ばなければ開かない。
        /// </summary>
        private Form OpenSelectedMappings(Func<TableMappingSetting, Form> open)
        {
            // Each selected mapping gets its own modal form, one after another, and the selection
            // dialog is disposed after the last one. Cancelling the selection opens none.
            using (var select = new FrmMappingSelect())
            {
                if (select.ShowDialog(this) != DialogResult.OK) return null;
                foreach (var mapping in select.GetSelectedMapping())
                {
                    using (var frm = open(mapping))
                    {
                        frm.ShowDialog(this);
                    }
                }
            }
            // Returns null because the forms were already shown here, so Item, which calls this as
            // its factory, shows nothing more.
            return null;
        }

        /// <summary>
        /// 接続を削除する。マッピングが使っている接続は削除しない（グループ・メールテンプレートと同じ扱い）。開く画面はない。
        /// </summary>
        private Form DeleteConnection(ConnectionTaskSetting setting)
        {
            // Joins, one per line, the names of the mappings that use this connection as source or
            // target. For example, mappings A and B both reading from it give A and B on two
            // lines. A non-empty result blocks the delete and is listed in the warning.
            string users = string.Join(Environment.NewLine, StudioUtils.TableMappingSettingList
                .Where(x => x.ConnectionIDFrom == setting.ConnectionID || x.ConnectionIDTo == setting.ConnectionID)
                .Select(x => x.MappingName));
            if (users.Length > 0)
            {
                StudioUtils.ShowWarningMsg(string.Format(Resources.MsgConnectionInUse, users));
            }
            else if (StudioUtils.ShowConfirmMsg(Resources.MsgConfirmDelete))
            {
                string folder = StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath;
                // Both the connection file and its table-list file are deleted for the same
                // ConnectionID. Item reloads the lists afterwards, so the menu drops the entry the
                // next time it opens.
                StudioUtils.DeleteSettingFile(folder, CommonEnums.SettingFileType.Connection, setting.ConnectionID);
                StudioUtils.DeleteSettingFile(folder, CommonEnums.SettingFileType.ConnectionTableList, setting.ConnectionID);
            }
            return null;
        }

        /// <summary>
        /// 取り込み画面は開く前に読み込むバックアップ（zip）を選ばせる。選ばなければ開かない。
        /// </summary>
        private Form CreateImportConfigs()
        {
            // Returning null on cancel makes Item show nothing. Otherwise Item shows and disposes
            // the returned form after this file dialog has been disposed.
            using (var dialog = new OpenFileDialog { Filter = "zip|*.zip" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return null;
                return new FrmImportConfigs { BackupFileName = dialog.FileName };
            }
        }

        /// <summary>
        /// 差分実行の設定はスケジュールごと。開く前に対象のスケジュールを選ばせる。選ばなければ開かない。
        /// </summary>
        private Form CreateScheduleIncrementalSettings()
        {
            // A small picker form built in code; its combo is bound to a copy of
            // ScheduleSettingList made by ToList.
            using (var dialog = new Form { Name = "frmSelectSchedule", Text = Resources.MenuScheduleIncrementalSettings, ClientSize = new System.Drawing.Size(320, 80),
                FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                var schedules = new ComboBox { Name = "cbSchedule", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = nameof(ScheduleSetting.ScheduleName),
                    DataSource = StudioUtils.ScheduleSettingList.ToList(), Bounds = new System.Drawing.Rectangle(10, 10, 300, 24) };
                var ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Bounds = new System.Drawing.Rectangle(220, 44, 90, 28) };
                dialog.Controls.AddRange(new Control[] { schedules, ok });
                dialog.AcceptButton = ok;
                // Closing the picker any way other than OK, or with no schedule selected (for
                // example when the list is empty), returns null so nothing opens.
                if (dialog.ShowDialog(this) != DialogResult.OK || schedules.SelectedItem == null) return null;
                return new FrmScheduleIncrementalSettings { Schedule = (ScheduleSetting)schedules.SelectedItem };
            }
        }

        /// <summary>
        /// 画面を開くメニュー項目。画面を閉じた後に設定一覧を読み直す。
        /// </summary>
        private ToolStripMenuItem Item(string name, string text, Func<Form> create)
        {
            var item = new ToolStripMenuItem(text) { Name = name };
            // Shows the created form modally and disposes it. Errors from the factory or the
            // dialog are caught so the lists still reload; a null form skips straight to the
            // reload.
            item.Click += (sender, e) =>
            {
                try
                {
                    using (Form form = create())
                    {
                        form?.ShowDialog(this);
                    }
                }
                catch (Exception ex)
                {
                    StudioUtils.ShowErrorMsg(ex.Message);
                }
                // The reload runs after every click, even when the dialog was cancelled or failed,
                // and its own errors are shown separately.
                try
                {
                    LoadSettingLists();
                }
                catch (Exception ex)
                {
                    StudioUtils.ShowErrorMsg(ex.Message);
                }
            };
            return item;
        }
    }
}
