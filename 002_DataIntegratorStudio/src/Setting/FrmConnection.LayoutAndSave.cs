/*
 * Loads the group choices, arranges and toggles the connection form's panels, and saves the edited
 * connection. Each connection kind's panel is moved onto the form and stacked at one spot, so
 * SetComponentsVisible alone decides which one is seen. It makes that choice from the mode radio
 * buttons, the cbDatabase text and the two auth-method combos. Changing mode rebuilds the
 * database-type list before visibility is refreshed, because the visibility checks read the
 * selection the rebuild restores. SaveData validates the input, writes the setting to an XML file
 * named from the connection ID, keeps a second copy and deletes that connection's table-list cache
 * file.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using DataIntegratorStudio.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorStudio.setting
{
    public partial class FrmConnection : Form
    {
        /// <summary>
        /// Fills cbGroup from the group settings loaded from the config path, keeping only groups
        /// marked as connection targets. It also replaces the shared StudioUtils.GroupSettingList,
        /// so any other code reading that list sees the reload.
        /// </summary>
        private void LoadGroupList()
        {
            StudioUtils.GroupSettingList =
                DataIntegratorUtils.LoadGroupSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);

            LstGroupSetting = new BindingList<GroupSetting>(
                StudioUtils.GroupSettingList.Where(x => x.IsConnectionTarget).ToList());

            // A blank GroupSetting at index 0 gives the combo an empty first choice. For example,
            // with target groups A and B the bound list becomes [blank, A, B].
            LstGroupSetting.Insert(0, new GroupSetting());

            // The list is bound after the insert, so the blank item is the first entry the combo
            // shows.
            cbGroup.DataSource = LstGroupSetting;
        }

        /// <summary>
        /// Returns the selected GroupSetting's ID, or an empty string when nothing is selected.
        /// </summary>
        private string GetGroupID()
        {
            if (cbGroup.SelectedItem != null)
            {
                return ((GroupSetting)cbGroup.SelectedItem).GroupID;
            }
            else
            {
                return string.Empty;
            }
        }

        private void IniComponentsPosition()
        {
            // Making the form the parent lifts each panel out of any container it sat in, so all
            // of them can share one position and only visibility decides which is seen.
            pnlOracleLocal.Parent = this;
            pnlRemote.Parent = this;
            pnlODBCLocal.Parent = this;
            pnlDB2Local.Parent = this;
            pnlSqlServerLocal.Parent = this;
            pnlMySqlLocal.Parent = this;
            pnlPostgreSqlLocal.Parent = this;
            pnlFile.Parent = this;
            pnlSalesForce.Parent = this;

            // Every panel is aligned to pnlRemote's spot, which takes the top of lblConnection and
            // the left edge of gbLocation.
            pnlRemote.Top = lblConnection.Top;
            pnlRemote.Left = gbLocation.Left;
            pnlOracleLocal.Location = pnlRemote.Location;
            pnlODBCLocal.Location = pnlRemote.Location;
            pnlDB2Local.Location = pnlRemote.Location;
            pnlSqlServerLocal.Location = pnlRemote.Location;
            pnlMySqlLocal.Location = pnlRemote.Location;
            pnlPostgreSqlLocal.Location = pnlRemote.Location;
            pnlFile.Location = pnlRemote.Location;
            pnlSalesForce.Location = pnlRemote.Location;

            // The Basic-auth password label and box take the place of the PSK pair.
            // SetComponentsVisible shows at most one of the two pairs, because the auth text can
            // match only one method.
            lblUserPasswordCdbc.Location = lblUserPskCdbc.Location;
            txtUserPasswordCdbc.Location = txtUserPskCdbc.Location;

            tcConnectionDetail.Visible = false;

            // UIFonts makes these connection-string rich text boxes use the user-interface default
            // fonts.
            txtOracleConnectionString.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
            txtODBCConnectionString.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
            txtDB2ConnectionString.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
            txtSqlServerConnectionString.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
            txtMySQLConnectionString.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
            txtPostgreSQLConnectionString.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
        }

        /// <summary>
        /// Recomputes visibility and enabled state only from the current control values, so it can
        /// be called again after any change. A local database panel needs rbLocal plus matching
        /// cbDatabase text: with rbLocal and "MySQL", pnlMySqlLocal is the only local panel shown.
        /// </summary>
        private void SetComponentsVisible()
        {
            string dbType = cbDatabase.Text;

            pnlOracleLocal.Visible = rbLocal.Checked && DatabaseType.Oracle.ToString() == dbType;
            pnlODBCLocal.Visible = rbLocal.Checked && DatabaseType.ODBC.ToString() == dbType;
            pnlDB2Local.Visible = rbLocal.Checked && DatabaseType.DB2.ToString() == dbType;
            pnlSqlServerLocal.Visible = rbLocal.Checked && DatabaseType.SQLServer.ToString() == dbType;
            pnlMySqlLocal.Visible = rbLocal.Checked && DatabaseType.MySQL.ToString() == dbType;
            pnlPostgreSqlLocal.Visible = rbLocal.Checked && DatabaseType.PostgreSQL.ToString() == dbType;
            pnlSalesForce.Visible = rbSaaS.Checked && DatabaseType.Salesforce.ToString() == dbType;

            lblFileStorage.Visible = rbFile.Checked;
            gbFile.Visible = rbFile.Checked;
            // pnlFile serves both file mode and web-service mode, but only for the four file
            // formats. gbFile and lblFileStorage follow file mode alone.
            pnlFile.Visible = (rbFile.Checked || rbWebServiceApi.Checked)
                              && (DatabaseType.CSV.ToString() == dbType
                                  || DatabaseType.Excel.ToString() == dbType
                                  || DatabaseType.JSON.ToString() == dbType
                                  || DatabaseType.XML.ToString() == dbType);

            // lblFile is updated only for a file format; any other type leaves its previous text
            // in place.
            if (DatabaseType.CSV.ToString() == dbType || DatabaseType.Excel.ToString() == dbType
                                                           || DatabaseType.JSON.ToString() == dbType || DatabaseType.XML.ToString() == dbType)
            {
                lblFile.Text = dbType;
            }

            // Web-service mode places tcFile at 50 instead of 100; gbFile is hidden in that mode.
            if (rbWebServiceApi.Checked)
            {
                tcFile.Top = 50;
            }
            else
            {
                tcFile.Top = 100;
            }

            pnlRemote.Visible = rbRemote.Checked;

            // The connection label shows in remote and local mode (Common has no CdbcDriver type).
            lblConnection.Visible = rbRemote.Checked || rbLocal.Checked;

            // The auth combos are compared to enum names by their text. If the text matches
            // neither Basic nor UserPsk, the user ID, password and PSK controls are all hidden.
            lblUserPasswordCdbc.Visible = cbUserAuthMethod.Text == CdbcUserAuthMethod.Basic.ToString();
            lblUserPskCdbc.Visible = cbUserAuthMethod.Text == CdbcUserAuthMethod.UserPsk.ToString();

            txtUserPasswordCdbc.Visible = cbUserAuthMethod.Text == CdbcUserAuthMethod.Basic.ToString();
            txtUserPskCdbc.Visible = cbUserAuthMethod.Text == CdbcUserAuthMethod.UserPsk.ToString();

            lblUserIdCdbc.Visible = cbUserAuthMethod.Text == CdbcUserAuthMethod.Basic.ToString()
                                    || cbUserAuthMethod.Text == CdbcUserAuthMethod.UserPsk.ToString();
            txtUserIdCdbc.Visible = cbUserAuthMethod.Text == CdbcUserAuthMethod.Basic.ToString()
                                    || cbUserAuthMethod.Text == CdbcUserAuthMethod.UserPsk.ToString();

            // The application ID and PSK pair appear only for ApplicationPsk.
            lblApplicationIdCdbc.Visible = cbApplicationAuthMethod.Text == CdbcApplicationAuthMethod.ApplicationPsk.ToString();
            txtApplicationIdCdbc.Visible = cbApplicationAuthMethod.Text == CdbcApplicationAuthMethod.ApplicationPsk.ToString();
            lblApplicationPskCdbc.Visible = cbApplicationAuthMethod.Text == CdbcApplicationAuthMethod.ApplicationPsk.ToString();
            txtApplicationPskCdbc.Visible = cbApplicationAuthMethod.Text == CdbcApplicationAuthMethod.ApplicationPsk.ToString();

            // Each Oracle box is enabled only while its own radio button is checked.
            txtOracleSid.Enabled = rbOracleSid.Checked;
            txtOracleServiceName.Enabled = rbOracleServiceName.Checked;

            // The passphrase and browse controls follow the private-key option, while the key-file
            // password box follows its own option.
            txtFileSFTPPrivateKey.Enabled = rbFileSFTPPrivateKey.Checked;
            txtFileSFTPPrivateKeyPassPhrase.Enabled = rbFileSFTPPrivateKey.Checked;
            lblFileSFTPPrivateKeyPassPhrase.Enabled = rbFileSFTPPrivateKey.Checked;
            btnFileSFTPPrivateKey.Enabled = rbFileSFTPPrivateKey.Checked;
            txtFileSFTPKeyFilePassword.Enabled = rbFileSFTPKeyFilePassword.Checked;

            // rbWebAuthDigest is hidden on every refresh, whatever the mode.
            rbWebAuthDigest.Visible = false;
        }

        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void button2_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Order matters here. The type list is rebuilt first because SetComponentsVisible reads
        /// cbDatabase.Text, which SetDatabaseTypeList tries to restore. ShowFileConnectionInfo runs
        /// last.
        /// </summary>
        private void rbLocal_CheckedChanged(object sender, EventArgs e)
        {
            SetDatabaseTypeList();
            SetComponentsVisible();
            ShowFileConnectionInfo();
        }

        /// <summary>
        /// Remembers the current text, rebuilds the items for the checked mode, then tries to
        /// reselect that text. Switching from local with "DB2" to remote, for example, leaves no
        /// DB2 item for the old text to match.
        /// </summary>
        private void SetDatabaseTypeList()
        {
            string dbType = cbDatabase.Text;
            // Clearing first keeps items from piling up, since every call adds the full set again.
            cbDatabase.Items.Clear();

            // The four common database types come first; local mode adds DB2 and ODBC after
            // them.
            if (rbRemote.Checked || rbLocal.Checked)
            {
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.Oracle.ToString(), DatabaseType.Oracle.ToString()));
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.SQLServer.ToString(), DatabaseType.SQLServer.ToString()));
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.MySQL.ToString(), DatabaseType.MySQL.ToString()));
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.PostgreSQL.ToString(), DatabaseType.PostgreSQL.ToString()));
            }

            if (rbLocal.Checked)
            {
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.DB2.ToString(), DatabaseType.DB2.ToString()));
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.ODBC.ToString(), DatabaseType.ODBC.ToString()));
            }

            // File mode offers all four file formats, web-service mode only CSV and JSON, and SaaS
            // only Salesforce.
            if (rbFile.Checked)
            {
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.CSV.ToString(), DatabaseType.CSV.ToString()));
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.Excel.ToString(), DatabaseType.Excel.ToString()));
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.JSON.ToString(), DatabaseType.JSON.ToString()));
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.XML.ToString(), DatabaseType.XML.ToString()));
            }

            if (rbWebServiceApi.Checked)
            {
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.CSV.ToString(), DatabaseType.CSV.ToString()));
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.JSON.ToString(), DatabaseType.JSON.ToString()));
            }

            if (rbSaaS.Checked)
            {
                cbDatabase.Items.Add(new Component.ComboItem(
                    DatabaseType.Salesforce.ToString(), DatabaseType.Salesforce.ToString()));
            }

            // Reselects the type that was chosen before the rebuild.
            StudioUtils.SetComboBoxValue(cbDatabase, dbType);
        }

        /// <summary>
        /// The auth method only affects which credential fields are visible, so a refresh is all
        /// this handler needs.
        /// </summary>
        private void cbUserAuthMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComponentsVisible();
        }

        private void pnlRemote_Paint(object sender, PaintEventArgs e)
        {

        }

        private void cbApplicationAuthMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComponentsVisible();
        }

        /// <summary>
        /// Returns true only after the file is written and the saved state is updated. It returns
        /// false when validation fails or when any step throws, and shows the exception message in
        /// that case.
        /// </summary>
        private bool SaveData()
        {
            if (!CheckInput())
            {
                return false;
            }

            try
            {
                // The setting built with all three flags true is the one written to disk.
                ConnectionTaskSetting tempConnectionTaskSetting = GetConnectionTaskSetting(
                    true, 
                    true, 
                    true);

                // The file name comes from the config path, the Connection file type and the
                // ConnectionID, so saving the same ID again targets the same name; the setting is
                // then written there as XML along with the current worker agent ID.
                string settingFileName = DataIntegratorUtils.GetSettingFileName(
                    StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath,
                    SettingFileType.Connection,
                    tempConnectionTaskSetting.ConnectionID);

                ((GardetraSettings)tempConnectionTaskSetting).WriteToXml(
                    settingFileName,
                    typeof(ConnectionTaskSetting),
                    StudioUtils.CurrentWorkerAgentSetting.WorkerAgentID);

                // These steps run only if the write did not throw. A fresh copy built with all
                // flags false becomes SavedConnectionTaskSetting, the edit is marked as saved, and
                // the ConnectionTableList file for this ConnectionID is deleted.
                SavedConnectionTaskSetting = GetConnectionTaskSetting(false, false, false);
                EditInfo.IsDataSaved = true;

                // delete caches
                StudioUtils.DeleteSettingFile(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath,
                    SettingFileType.ConnectionTableList, tempConnectionTaskSetting.ConnectionID);

                return true;
            }
            catch (Exception exp)
            {
                // Any exception, from building the setting, writing it or deleting the cache, ends
                // up here as a message box with a false result.
                StudioUtils.ShowErrorMsg(exp.Message);
                return false;
            }
        }
    }
}
