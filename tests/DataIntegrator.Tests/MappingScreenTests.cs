/*
 * Windows Forms tests that drive FrmMapping directly: one loads a TableMappingSetting into the
 * screen and reads it back, the other follows the request dialog of a web API JSON source into the
 * source tree and through a reopen. Both save connection settings through TestConfig first and
 * then place config.System into StudioUtils by reflection, since the screen reads its settings
 * from there. MappingScreenFactAttribute adds a skip when the layout resources are missing, on top
 * of whatever skip its base attribute already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Setting;
using Xunit;

namespace DataIntegrator.Tests {
    /// <summary>
    /// A Studio screen test (skipped without a display under Mono) whose screen is built from its layout resources,
    /// so it is skipped while FrmMapping.resources is not in Studio.
    /// </summary>
    public sealed class MappingScreenFactAttribute : StudioScreenFactAttribute {
        public MappingScreenFactAttribute() {
            // Skip == null keeps the base attribute's reason when it already skipped; the resource
            // check runs only otherwise.
            if (Skip == null && !typeof(FrmMapping).Assembly.GetManifestResourceNames().Contains("DataIntegratorStudio.Setting.FrmMapping.resources"))
                Skip = "Studio has no layout resources for FrmMapping yet";
        }
    }

    public class MappingScreenTests {
        /// <summary>StudioUtils is Studio's own internal state, filled by the main window at start: here with the test's settings.</summary>
        private static void UseStudioSettings(TestConfig config) {
            // The basic setting is attached before publishing so the screen reaches both through
            // the one system object.
            config.System.WorkerBasicSetting = config.Basic;
            // StudioUtils and its field are reached by name through reflection; SetValue with a
            // null target writes a static field.
            typeof(FrmMapping).Assembly.GetType("DataIntegratorStudio.Common.StudioUtils").GetField("SystemSettings").SetValue(null, config.System);
        }

        [MappingScreenFact]
        public void MappingScreenGivesBackTheSettingItShows() {
            using (var config = new TestConfig()) {
                // Two PostgreSQL connections are saved so both ConnectionIDFrom and ConnectionIDTo
                // resolve.
                config.Save(config.Postgres("C1"), CommonEnums.SettingFileType.Connection, "C1");
                config.Save(config.Postgres("C2"), CommonEnums.SettingFileType.Connection, "C2");
                // The table lists come from the screen's cache, so no server is needed.
                foreach (var id in new[] { "C1", "C2" })
                    config.Save(new ConnectionTableList { ConnectionID = id, TableList = new List<TableInfo> { new TableInfo("public", "src"), new TableInfo("public", "dst") } },
                        CommonEnums.SettingFileType.ConnectionTableList, id);
                UseStudioSettings(config);

                // The same columns feed the source list, the target list as clones, and the column
                // mappings, where id as key gets ColumnPKTo 1.
                var columns = new List<TableColumnInfo> {
                    new TableColumnInfo { ColumnName = "id", ColumnType = "integer", Pk = true },
                    new TableColumnInfo { ColumnName = "name", ColumnType = "text" } };
                // The filter text and a success SQL processor on C2 are set so their round trip
                // through the screen can be checked too.
                var mapping = new TableMappingSetting {
                    MappingID = "M1", MappingName = "copy", ConnectionIDFrom = "C1", ConnectionIDTo = "C2",
                    SelectMode = CommonEnums.SelectTableMode.Table, SchemaNameFrom = "public", TableNameFrom = "src",
                    TableRetrievalModeFrom = CommonEnums.TableRetrievalMode.Filter, TableFilterFrom = "id > 1",
                    SchemaNameTo = "public", TableNameTo = "dst", UpdateMode = CommonEnums.DataUpdateMode.Append,
                    ColumnsListFrom = columns, ColumnsListTo = columns.Select(c => c.Clone()).ToList(),
                    ColumnMappings = columns.Select(c => new ColumnMappingSetting { ColumnNameFrom = c.ColumnName, ColumnNameTo = c.ColumnName, ColumnPKTo = c.Pk ? 1 : 0 }).ToList(),
                    ProcessorOnSuccess = new TableMappingCustomProcessor { HaveSqlExecutionProcessor = true, ConnectionID = "C2", ProcessorSqlDetail = "select 1" }
                };

                // Assigning TableMapping fills the controls and GetTableMappingSetting rebuilds a
                // setting from them, so each assertion compares a value after a trip through the
                // screen.
                using (var form = new FrmMapping()) {
                    form.TableMapping = mapping;
                    TableMappingSetting back = form.GetTableMappingSetting(true, false);

                    Assert.Equal(("copy", "C1", "C2"), (back.MappingName, back.ConnectionIDFrom, back.ConnectionIDTo));
                    Assert.Equal(("public", "src", "id > 1"), (back.SchemaNameFrom, back.TableNameFrom, back.TableFilterFrom));
                    Assert.Equal(("public", "dst", CommonEnums.DataUpdateMode.Append), (back.SchemaNameTo, back.TableNameTo, back.UpdateMode));
                    // Both columns come back with MappingTarget 1, shown after the colon.
                    Assert.Equal(new[] { "id>id:1", "name>name:1" },
                        back.ColumnMappings.Select(c => c.ColumnNameFrom + ">" + c.ColumnNameTo + ":" + c.MappingTarget));
                    Assert.Equal("select 1", back.ProcessorOnSuccess.ProcessorSqlDetail);
                    // A database source leaves the CSV source settings null.
                    Assert.Null(back.CsvSettingFrom);

                    // Choosing Custom SQL shows the SQL box, and the SQL typed there is what the screen gives back.
                    form.Show();
                    // Find with true searches nested containers, and Single fails the test if the
                    // name is missing or appears twice.
                    var sqlBox = (System.Windows.Forms.Control)form.Controls.Find("txtCustomSqlFrom", true).Single();
                    ((System.Windows.Forms.RadioButton)form.Controls.Find("rbCustomSql", true).Single()).Checked = true;
                    // Visible reports true only once the form itself is shown, which is why Show
                    // comes first.
                    Assert.True(sqlBox.Visible);
                    sqlBox.Text = "select id from src";
                    back = form.GetTableMappingSetting(true, false);
                    // The checked radio button, not the mode in the loaded mapping, decides the
                    // SelectMode returned, and the SQL comes from the text box.
                    Assert.Equal((CommonEnums.SelectTableMode.CustomeSql, "select id from src"), (back.SelectMode, back.CustomSqlFrom));
                }
            }
        }

        /// <summary>Request… on a web API (JSON) source: the dialog's Test fetches the structure, OK hands it back as XML and the source tree shows it;
        /// the saved mapping reopens with that structure and its record element.</summary>
        [MappingScreenFact]
        public void WebRequestStructureShowsInTheSourceTreeAndIsSaved() {
            // A local web API server serves one item record, and connection W reads JSON from its
            // api path as web service API file storage.
            using (var config = new TestConfig())
            using (var server = new WebApiServer.WebApiServer(new[] { new Dictionary<string, object> { ["id"] = 1, ["name"] = "a" } }, 2)) {
                config.Save(TestConfig.FileConnection("W", CommonEnums.DatabaseType.JSON, new FileStorageSetting { FileStorageType = CommonEnums.GardetraFileStorageType.WEBSERVICEAPI,
                    File_WebServiceApiSetting = new WebServiceApiSetting { BaseUrl = server.BaseUrl + "api" } }), CommonEnums.SettingFileType.Connection, "W");
                UseStudioSettings(config);
                // Only the mapping ID, source connection and table name are set; the tree is
                // filled later from the request dialog.
                using (var form = new FrmMapping { TableMapping = new TableMappingSetting { MappingID = "M1", ConnectionIDFrom = "W", TableNameFrom = "items" } })
                using (var timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true }) {
                    // The form is shown before the click so the timer's ticks can run inside the
                    // modal dialog's message loop.
                    form.Show();
                    // The dialog is modal: it is driven from the timer once it is open.
                    timer.Tick += (s, e) => {
                        // Ticks before the dialog opens return at once; once it is found the timer
                        // stops so the buttons are pressed only once.
                        var dialog = System.Windows.Forms.Application.OpenForms.OfType<FrmWebRequestDetail>().FirstOrDefault();
                        if (dialog == null) return;
                        timer.Stop();
                        // Test fetches the structure and OK closes the dialog, which lets the
                        // PerformClick below return.
                        foreach (var button in new[] { "btnTest", "btnOk" }) ((System.Windows.Forms.Button)dialog.Controls.Find(button, true).Single()).PerformClick();
                    };
                    ((System.Windows.Forms.Button)form.Controls.Find("btnRequestDetail", true).Single()).PerformClick();
                    // By now the modal dialog has closed, so the tree reflects what OK handed
                    // back.
                    var tree = (System.Windows.Forms.TreeView)form.Controls.Find("tvXMLJsonFileFrom", true).Single();
                    // The tree has a node named Root with the table name items as its first child.
                    Assert.Equal("Root/items", tree.Nodes[0].Text + "/" + tree.Nodes[0].Nodes[0].Text);

                    // The selected node is what the mapping records as its record element.
                    tree.SelectedNode = tree.Nodes[0].Nodes[0];
                    // The setting read from the first form is loaded into a fresh form, which must
                    // select the same node again.
                    using (var reopened = new FrmMapping { TableMapping = form.GetTableMappingSetting(true, false) }) {
                        tree = (System.Windows.Forms.TreeView)reopened.Controls.Find("tvXMLJsonFileFrom", true).Single();
                        Assert.Equal("items", tree.SelectedNode?.Text);
                        var back = reopened.GetTableMappingSetting(true, false).JsonSettingFrom;
                        // Name and path are both items, since the node sits directly under Root.
                        Assert.Equal(("items", "items"), (back.SelectedXmlElementName, back.SelectedXmlElementPath));
                    }
                }
            }
        }
    }
}
