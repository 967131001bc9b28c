/*
 * Three independent checks on shared helpers: ColumnValueText picks its text by the thread's UI
 * culture, ManagementKeyException.FromResource takes its message from the resource table and falls
 * back for unknown names, and ColumnValueRuntime.ValidateMapping rejects a column whose XML still
 * carries the marker for value settings but not the settings themselves. The tests share no state,
 * and the culture test puts the thread's UI culture back in a finally block so it cannot leak into
 * later tests.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using DataIntegratorCommon.Properties;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using Xunit;

namespace DataIntegrator.Tests {
    public class CommonGapsTests {

        [Fact]
        public void ColumnValueTextFollowsTheUiLanguage() {
            // Kept so the finally block can restore the runner's culture even when an assertion
            // fails.
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
                // The second argument is placed into the localized text after the colon, so the
                // same call yields Japanese or English around the same "A".
                Assert.Equal("参照するソースが存在しません: A", ColumnValueText.Get("Missing", "A"));
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                Assert.Equal("Referenced source does not exist: A", ColumnValueText.Get("Missing", "A"));
            } finally {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void ManagementKeyExceptionCarriesItsResourceText() {
            string stop = Resources.ResourceManager.GetString("ManagementKeyStopWorkers");
            // The next comparison only means something when the resource actually has text.
            Assert.False(string.IsNullOrEmpty(stop));
            Assert.Equal(stop, ManagementKeyException.FromResource("StopWorkers").Message);
            // An unknown name falls back to the general "settings unavailable" text.
            Assert.Equal(Resources.ResourceManager.GetString("ManagementKeySettingsUnavailable"),
                ManagementKeyException.FromResource("NoSuchName").Message);
        }

        [Fact]
        public void ColumnSavedWithValueSettingsIsRefusedWhenTheyAreLost() {
            var serializer = new XmlSerializer(typeof(ColumnMappingSetting));
            var written = new StringWriter();
            serializer.Serialize(written, new ColumnMappingSetting { ColumnNameFrom = "A", ValueSettings = new ColumnValueSettings() });
            // Serializing a column that has ValueSettings writes RequiresValueSettings as true
            // next to them.
            Assert.Contains("<RequiresValueSettings>true</RequiresValueSettings>", written.ToString());

            // The marker survives while the settings themselves are missing from the file.
            var column = (ColumnMappingSetting)serializer.Deserialize(new StringReader(
                "<ColumnMappingSetting><ColumnNameFrom>A</ColumnNameFrom><RequiresValueSettings>true</RequiresValueSettings></ColumnMappingSetting>"));
            var mapping = new TableMappingSetting { ColumnMappings = new List<ColumnMappingSetting> { column } };
            // Validation fails because the marker says settings are required while the XML carried
            // no ValueSettings element, and the message is the localized Version text.
            var error = Assert.Throws<ColumnValueException>(() => ColumnValueRuntime.ValidateMapping(mapping));
            Assert.Equal(ColumnValueText.Get("Version"), error.Message);
        }
    }
}
