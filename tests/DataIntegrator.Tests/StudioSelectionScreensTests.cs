/*
 * Tests that open Studio's setting dialogs, hand each one a mapping or setting, change one control
 * the way a user would, and check what the dialog gives back. The dialogs read global lists on
 * StudioUtils (SystemSettings, ConnectionSettingList, TableMappingSettingList), so each test fills
 * the fields it needs before the dialog loads them. Private members such as Retrieve,
 * TryAcceptSettings, makeHtml and baseText are reached through reflection. TestConfig supplies a
 * temporary config folder and system settings, and deletes the folder when disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Setting;
using Xunit;

namespace DataIntegrator.Tests {
    /// <summary>The overview and selection screens: each gives back what its caller hands it.</summary>
    public class StudioSelectionScreensTests {
        /// <summary>
        /// The type is looked up by its full name in the Studio assembly. SetUtils uses GetField
        /// without binding flags, so it finds only public fields; the null target makes it set a
        /// static one. A misspelt name gives null, and the SetValue call then throws.
        /// </summary>
        static readonly Type Utils = typeof(FrmMapping).Assembly.GetType("DataIntegratorStudio.Common.StudioUtils");
        static void SetUtils(string name, object value) => Utils.GetField(name).SetValue(null, value);
        /// <summary>
        /// Searches every nested control, not only direct children. Single throws unless exactly
        /// one control has the name, and the cast throws if that control is of another type.
        /// </summary>
        static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();
        /// <summary>
        /// Finds the method by name among public and non-public instance methods. An overloaded
        /// name throws AmbiguousMatchException, and an exception inside the method comes back
        /// wrapped in TargetInvocationException.
        /// </summary>
        static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

        /// <summary>
        /// Every column gets the type "text", so only the names matter to the screens under test.
        /// </summary>
        static List<TableColumnInfo> Columns(params string[] names) => names.Select(n => new TableColumnInfo { ColumnName = n, ColumnType = "text" }).ToList();

        /// <summary>
        /// Each call also installs config.System as StudioUtils.SystemSettings, replacing whatever
        /// an earlier call set. The mapping copies public.src to public.dst on connection C1, with
        /// columns id and name on both sides.
        /// </summary>
        static TableMappingSetting Mapping(string id, TestConfig config) {
            config.System.WorkerBasicSetting = config.Basic;
            SetUtils("SystemSettings", config.System);
            return new TableMappingSetting { MappingID = id, MappingName = "copy " + id, ConnectionIDFrom = "C1", ConnectionIDTo = "C1",
                SchemaNameFrom = "public", TableNameFrom = "src", SchemaNameTo = "public", TableNameTo = "dst",
                ColumnsListFrom = Columns("id", "name"), ColumnsListTo = Columns("id", "name") };
        }

        [MappingScreenFact]
        public void MergeKeyScreenGivesBackTheTickedKeyColumns() {
            using (var config = new TestConfig())
            using (var form = new FrmMappingMergeKeyDetail()) {
                var mapping = Mapping("M1", config);
                mapping.MergeKeyStrategy = CommonEnums.MergeKeyStrategy.ByColumns;
                mapping.MergeKeyColumns = Columns("name");
                form.SetMappingSetting(mapping);
                // MergeKeyColumns already holds name. Ticking index 0 is expected to add id, which
                // gives {id, name} in the order of ColumnsListFrom.
                Find<CheckedListBox>(form, "clbKeyColumns").SetItemChecked(0, true);
                var back = form.GetTableMappingSetting();
                Assert.Equal(CommonEnums.MergeKeyStrategy.ByColumns, back.MergeKeyStrategy);
                Assert.Equal(new[] { "id", "name" }, back.MergeKeyColumns.Select(c => c.ColumnName));
            }
        }

        [MappingScreenFact]
        public void MappingSelectGivesBackTheTickedMappings() {
            using (var config = new TestConfig()) {
                // The list is set before the form is built, so the grid can load mappings A and B
                // from it.
                SetUtils("TableMappingSettingList", new List<TableMappingSetting> { Mapping("A", config), Mapping("B", config) });
                using (var form = new FrmMappingSelect()) {
                    // Show raises the form's Load path before the grid is read.
                    form.Show();
                    var grid = Find<DataGridView>(form, "dgvMapping");
                    // The first cell of row 1 marks mapping B. Only B is expected back, because
                    // row 0 is left unmarked.
                    grid.Rows[1].Cells[0].Value = "1";
                    Assert.Equal(new[] { "B" }, form.GetSelectedMapping().Select(m => m.MappingID));
                }
            }
        }

        [MappingScreenFact]
        public void MappingSourceGivesBackTheChosenInputMapping() {
            using (var config = new TestConfig()) {
                // C1 is written as a setting file in the config folder and is also put in the
                // in-memory list, so the screen can resolve it either way.
                config.Save(config.Postgres("C1"), CommonEnums.SettingFileType.Connection, "C1");
                SetUtils("ConnectionSettingList", new List<ConnectionTaskSetting> { config.Postgres("C1") });
                SetUtils("TableMappingSettingList", new List<TableMappingSetting> { Mapping("IN", config) });
                var mapping = Mapping("M1", config);
                mapping.InputMappingID = "IN";
                using (var form = new FrmMappingSource { TableMapping = mapping })
                    Assert.Equal("IN", form.GetTableMappingSetting(false).InputMappingID);
            }
        }

        [MappingScreenFact]
        public void StagingScreenGivesBackItsSqlAndKeepData() {
            using (var config = new TestConfig())
            using (var form = new FrmStagingDetail { ConnTo = config.Postgres("C1") }) {
                // After chkKeepData is ticked, the keep flag must come back true, while the SQL
                // flag and the text "select 1" must come back as handed in.
                form.StagingDetail = new TableMappingStagingDetail(false, false, true, "select 1");
                Find<CheckBox>(form, "chkKeepData").Checked = true;
                var back = form.StagingDetail;
                Assert.Equal((true, true, "select 1"), (back.KeepStagingTableDataBeforeLoadingData, back.HaveSqlExecutionProcessorBeforeLoadingData, back.ProcessorSqlDetailBeforeLoadingData));
            }
        }

        [MappingScreenFact]
        public void ReadFileScreenGivesBackTheFileListRule() {
            using (var config = new TestConfig()) {
                // A CSV connection on a local folder under Root. LocalFolder creates that folder.
                SetUtils("ConnectionSettingList", new List<ConnectionTaskSetting> { config.LocalFolder("C1", CommonEnums.DatabaseType.CSV) });
                var mapping = Mapping("M1", config);
                mapping.ReadFileSettingFrom = new ReadFileSetting { ReadFileListType = CommonEnums.FileListType.FilePattern, FileMask = "*.csv",
                    ReadFileSortBy = CommonEnums.FileSortBy.FileName, ReadFileSortAction = CommonEnums.FileSortAction.DESC };
                using (var form = new FrmReadFileSetting()) {
                    form.SetFileSettingDetail(mapping);
                    var back = form.GetReadFileSetting();
                    Assert.Equal((CommonEnums.FileListType.FilePattern, "*.csv", CommonEnums.FileSortBy.FileName, CommonEnums.FileSortAction.DESC),
                        (back.ReadFileListType, back.FileMask, back.ReadFileSortBy, back.ReadFileSortAction));
                }
            }
        }

        [MappingScreenFact]
        public void WebRequestScreenGivesBackMethodAndBody() {
            using (var config = new TestConfig()) {
                SetUtils("ConnectionSettingList", new List<ConnectionTaskSetting>());
                var mapping = Mapping("M1", config);
                // The endpoint comes from TableNameFrom, which the last assertion reads back
                // through form.EndPoint.
                mapping.TableNameFrom = "/api/items";
                mapping.WebRequestSettingFrom = new WebRequestSetting { Method = "POST", RequestBodyType = CommonEnums.WebRequestBodyType.Text, BodyText = "{\"a\":1}" };
                using (var form = new FrmWebRequestDetail()) {
                    form.SetWebRequestSetting(mapping, CommonEnums.DatabaseType.JSON);
                    var back = form.GetWebRequestSetting();
                    Assert.Equal(("POST", "{\"a\":1}", "/api/items"), (back.Method, back.BodyText, form.EndPoint));
                }
            }
        }

        [MappingScreenFact]
        public void BindSampleValuesScreenHandsItsValuesToTheRetrieval() {
            IDictionary<string, string> fetched = null;
            // The form is given a URL with one bind placeholder, the starting value page=2, and a
            // retrieval callback that records what it receives and reports success.
            using (var form = new FrmWebApiBindSampleValues("/api/items/{bind:page}", new Dictionary<string, string> { ["page"] = "2" }, v => { fetched = v; return true; })) {
                // With the callback returning true, Retrieve is expected to close with OK and pass
                // the values through unchanged.
                Call(form, "Retrieve");
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("2", fetched["page"]);
                Assert.Equal("2", form.Values["page"]);
            }
        }

        [MappingScreenFact]
        public void ColumnValueScreenGivesBackTheEditedConstant() {
            var mapping = new DataIntegratorCommon.Database.ColumnMapping { TableColumnTo = Columns("name")[0],
                ValueSettings = new ColumnValueSettings { Mode = ColumnValueMode.Constant, Constant = new ColumnTypedValue { Type = ColumnValueType.String, Text = "A" } } };
            using (var form = new FrmColumnValue(mapping, Columns("id", "name"))) {
                ((TextBoxBase)form.GetType().GetField("baseText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Text = "B";
                // The edit must be accepted, and the mode must stay Constant.
                Assert.True((bool)Call(form, "TryAcceptSettings"));
                Assert.Equal((ColumnValueMode.Constant, "B"), (form.ValueSettings.Mode, form.ValueSettings.Constant.Text));
            }
        }

        [MappingScreenFact]
        public void MappingOverviewShowsTheMappingItIsHanded() {
            using (var config = new TestConfig()) {
                SetUtils("ConnectionSettingList", new List<ConnectionTaskSetting> { config.Postgres("C1") });
                using (var form = new DataIntegratorStudio.Tools.FrmMappingDetailView()) {
                    // makeHtml is called directly, so no browser control has to render. The page
                    // must name the mapping and its target table.
                    string html = (string)Call(form, "makeHtml", Mapping("M1", config));
                    Assert.Contains("copy M1", html);
                    Assert.Contains("dst", html);
                }
            }
        }
    }
}
