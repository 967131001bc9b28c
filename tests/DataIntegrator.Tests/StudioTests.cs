using System.Collections.Generic;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;
using Xunit;

namespace DataIntegrator.Tests {
    public class StudioTests {

        // Saving a mapping reloads the column metadata when its custom SQL reads another table; a changed filter alone does not.
        [Fact]
        public void CustomSqlFromAnotherTableReloadsTheMetadata() {
            Assert.True(SqlChangeDetector.ShouldRefreshMetadata("SELECT a, b FROM t1", "SELECT a, b FROM t2"));
            Assert.False(SqlChangeDetector.ShouldRefreshMetadata("SELECT a, b FROM t1", "SELECT a, b FROM t1 WHERE a > 1"));
        }

        // The mail settings screen refuses to delete a template that a mapping's processor sends,
        // and names the mappings in its warning.
        [Fact]
        public void MailTemplateSentByAMappingIsInUse() {
            List<TableMappingSetting> saved = StudioUtils.TableMappingSettingList;
            try {
                var mapping = new TableMappingSetting { MappingName = "Copy orders" };
                mapping.ProcessorOnFailure = new TableMappingCustomProcessor { ProcessorMailTemplateID = "T1" };
                StudioUtils.TableMappingSettingList = new List<TableMappingSetting> { mapping };

                string message = null;
                Assert.True(StudioUtils.IsMailTempleteBeenUsing("T1", ref message));
                Assert.Equal("Copy orders", message);
                Assert.False(StudioUtils.IsMailTempleteBeenUsing("T2", ref message));
            } finally {
                StudioUtils.TableMappingSettingList = saved;
            }
        }
    }
}
