/*
 * Drives the Studio connection, group and mail screens without user input and checks the setting
 * files they write. Config points the static StudioUtils.SystemSettings at a fresh temporary
 * config folder before any form is built. Set and Call reach the forms' private controls and
 * methods through reflection. Each test types values in, invokes a save or click handler, then
 * reloads the saved settings from disk. Password tests check both that the plain text is missing
 * from the file and that decrypting with the system ID returns it.
 */
using System;
using System.IO;
using System.Reflection;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Setting;
using DataIntegratorStudio.setting;
using Xunit;

namespace DataIntegrator.Tests {
    /// <summary>WinForms under Mono needs a display: without DISPLAY the test is skipped (.ci/test runs it under xvfb-run).</summary>
    public class StudioScreenFactAttribute : FactAttribute {
        public StudioScreenFactAttribute() {
            // Mono is detected by the presence of the Mono.Runtime type, so on other runtimes the
            // test always runs.
            if (Type.GetType("Mono.Runtime") != null && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                Skip = "WinForms under Mono needs a display (run under xvfb-run)";
        }
    }

    /// <summary>The connection, group and mail screens save through their own save methods into the config folder.</summary>
    public class StudioConnectionMailTests {
        /// <summary>
        /// StudioUtils.SystemSettings is static, so each test replaces whatever the previous test
        /// left there.
        /// </summary>
        private static TestConfig Config() {
            var config = new TestConfig();
            config.System.WorkerBasicSetting = config.Basic;
            StudioUtils.SystemSettings = config.System;
            return config;
        }

        /// <summary>
        /// Looks up a private instance field by name and sets its Text. If the field is renamed,
        /// GetField returns null and the test fails with a NullReferenceException.
        /// </summary>
        private static void Set(object form, string box, string text) =>
            ((System.Windows.Forms.Control)form.GetType().GetField(box, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Text = text;

        /// <summary>
        /// Invokes a non-public instance method and returns its boxed result. An exception thrown
        /// inside the method reaches the test wrapped in a TargetInvocationException.
        /// </summary>
        private static object Call(object form, string method, params object[] args) =>
            form.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);

        // An Excel connection on SFTP, in a group, opened for editing and saved again: same file, group kept, password encrypted.
        [StudioScreenFact]
        public void ConnectionScreenSavesAnEditedFileConnection() {
            using (var config = Config()) {
                config.Save(new GroupSetting { GroupID = "G1", GroupName = "Files", IsConnectionTarget = true }, CommonEnums.SettingFileType.Group, "G1");
                var ssh = new SshSetting { SSH_HOST = "127.0.0.1", SSH_PORT = 2222, SSH_UserId = "gardetra", SSH_FOLDER = "/", UseKeyFile = false };
                // The password is stored encrypted with the config's system ID, the same key used
                // to decrypt it after the save.
                ssh.SetSSHUserPassword("s3cret-pw", config.SystemId);
                var connection = TestConfig.FileConnection("C1", CommonEnums.DatabaseType.Excel,
                    new FileStorageSetting { FileStorageType = CommonEnums.GardetraFileStorageType.SFTP, File_SshSetting = ssh });
                // Placing the connection in group G1 is what lets the test check that the edit
                // keeps its group.
                connection.GroupID = "G1";

                using (var form = new FrmConnection { ConnTaskSetting = connection }) {
                    Set(form, "txtConnectionName", "Edited");
                    Assert.True((bool)Call(form, "SaveData"));
                }

                // The connection keeps ID C1, so the edit must rewrite the existing file rather
                // than add a second one; LoadConnectionSettingList below then finds exactly one
                // connection.
                string file = DataIntegratorUtils.GetSettingFileName(config.ConfigFolder, CommonEnums.SettingFileType.Connection, "C1");
                Assert.DoesNotContain("s3cret-pw", File.ReadAllText(file));
                ConnectionTaskSetting saved = Assert.Single(DataIntegratorUtils.LoadConnectionSettingList(config.ConfigFolder));
                Assert.Equal(("Edited", "G1", CommonEnums.DatabaseType.Excel), (saved.ConnectionName, saved.GroupID, saved.DbType));
                Assert.Equal("s3cret-pw", saved.FileStorageConfig.File_SshSetting.GetSSHUserPassword(config.SystemId));
            }
        }

        // A web API connection without its base URL is refused before anything is saved.
        [StudioScreenFact]
        public void ConnectionScreenRefusesAWebApiConnectionWithoutABaseUrl() {
            using (var config = Config()) {
                var connection = TestConfig.FileConnection("C1", CommonEnums.DatabaseType.JSON, new FileStorageSetting {
                    FileStorageType = CommonEnums.GardetraFileStorageType.WEBSERVICEAPI, File_WebServiceApiSetting = new WebServiceApiSetting() });
                using (var form = new FrmConnection { ConnTaskSetting = connection }) {
                    // SaveData must return false and show exactly one message, and no connection
                    // file may be written.
                    var messages = StudioAdminScreensTests.Messages(() => Assert.False((bool)Call(form, "SaveData")));
                    Assert.Single(messages);
                }
                Assert.Empty(DataIntegratorUtils.LoadConnectionSettingList(config.ConfigFolder));
            }
        }

        /// <summary>
        /// Typing a name and clicking Add writes one group file. The handler gets a null sender
        /// because it does not read it.
        /// </summary>
        [StudioScreenFact]
        public void GroupScreenAddsAGroup() {
            using (var config = Config())
            using (var form = new FrmGroup()) {
                Set(form, "txtGroupName", "Sales");
                Call(form, "btnAdd_Click", null, EventArgs.Empty);

                Assert.Equal("Sales", Assert.Single(DataIntegratorUtils.LoadGroupSettingList(config.ConfigFolder)).GroupName);
            }
        }

        // A connection saved in a group while the lists Studio loaded at its start stay as they were: the group screen refuses to delete that group.
        [StudioScreenFact]
        public void GroupScreenRefusesToDeleteTheGroupOfAJustSavedConnection() {
            using (var config = Config()) {
                config.Save(new GroupSetting { GroupID = "G1", GroupName = "Files", IsConnectionTarget = true }, CommonEnums.SettingFileType.Group, "G1");
                // Loads Studio's setting lists before the connection exists, so the group's in-use
                // check cannot rely on those lists to find C1.
                DataIntegratorStudio.FrmMain.LoadSettingLists();
                using (var form = new FrmConnection { ConnTaskSetting = config.LocalFolder("C1", CommonEnums.DatabaseType.CSV) }) {
                    // The group is picked by its display name, Files, which belongs to G1.
                    Set(form, "cbGroup", "Files");
                    Assert.True((bool)Call(form, "SaveData"));
                }
                using (var form = new FrmGroup()) {
                    // Show raises the form's Load event before the grid is clicked.
                    form.Show();
                    var delete = (System.Windows.Forms.DataGridViewColumn)form.GetType().GetField("colGroupDelete", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    // Row 0 is G1, the only group saved, and the column index is that of the
                    // delete column.
                    var messages = StudioAdminScreensTests.Messages(() => Call(form, "dgvGroupList_CellClick", null, new System.Windows.Forms.DataGridViewCellEventArgs(delete.Index, 0)));
                    // Exactly one message must appear: the in-use warning naming the connection ID
                    // C1.
                    Assert.Equal(new[] { string.Format(DataIntegratorStudio.Properties.Resources.MsgGroupInUse, "C1") }, messages);
                }
            }
        }

        /// <summary>
        /// The port is typed as text, and the test expects it back as the integer 2525.
        /// </summary>
        [StudioScreenFact]
        public void MailScreenSavesTheSmtpServerWithItsPasswordEncrypted() {
            using (var config = Config()) {
                using (var form = new FrmMailSetting()) {
                    Set(form, "txtSmtpHost", "127.0.0.1");
                    Set(form, "txtSmtpPort", "2525");
                    Set(form, "txtSmtpUsertPasswordPlain", "s3cret-pw");
                    Set(form, "txtFromAddress", "gardetra@example.com");
                    Assert.True((bool)Call(form, "SaveData"));
                }

                // The system setting file on disk must not contain the plain password.
                Assert.DoesNotContain("s3cret-pw", File.ReadAllText(DataIntegratorUtils.GetSystemSettingFileName(config.ConfigFolder)));
                // The settings are reloaded from disk, not taken from the form.
                GardetraSmtpServer smtp = DataIntegratorUtils.LoadSystemSetting(config.Basic, config.BasicSettingPath).SmtpServer;
                Assert.Equal(("127.0.0.1", 2525, "gardetra@example.com"), (smtp.SmtpHost, smtp.SmtpPort, smtp.FromAddress));
                Assert.Equal("s3cret-pw", smtp.GetPassword(config.SystemId));
            }
        }

        [StudioScreenFact]
        public void MailTemplateEditorSavesANewTemplate() {
            using (var config = Config())
            using (var form = new FrmMailtemplate { TempSystemSettings = config.System }) {
                // The template is built without an ID.
                form.MailTempSetting = new MailTemplateSetting { MailTemplateName = "On failure", IsErrorTarget = true,
                    MailMessage = new MailMessageInfo("ops@example.com", "", "Failed {DateTime}", "A mapping failed") };
                Call(form, "btnSave_Click", null, EventArgs.Empty);

                MailTemplateSetting saved = Assert.Single(DataIntegratorUtils.LoadMailTemplateSettingList(config.ConfigFolder));
                // The saved template's ID must equal the ID the form's own template object holds
                // after saving.
                Assert.Equal(form.MailTempSetting.MailTemplateId, saved.MailTemplateId);
                Assert.Equal(("On failure", true, "ops@example.com"), (saved.MailTemplateName, saved.IsErrorTarget, saved.MailMessage.MailTo));
            }
        }
    }
}
