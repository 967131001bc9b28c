using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DataIntegratorStudio.Common;
using Xunit;

namespace System.Runtime.CompilerServices {
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace DataIntegrator.Tests {
    internal static class StudioResourceReader {
        // Studio's layout resources are read through System.Resources.Extensions (version 4.0.0.0 in the
        // .resources header). Studio's exe.config redirects it to the shipped version; the test runner's
        // config does not, so the tests load it from beside the test assembly.
        [ModuleInitializer]
        internal static void Register() {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => {
                if (new AssemblyName(args.Name).Name != "System.Resources.Extensions") return null;
                string path = Path.Combine(Path.GetDirectoryName(typeof(StudioResourceReader).Assembly.Location), "System.Resources.Extensions.dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
        }
    }

    public class StudioFormsTests {
        // Every localizable screen: its Text, Location and Size come only from its form resources.
        public static TheoryData<string> Forms => new TheoryData<string> {
            "setting.FrmConnection", "Setting.FrmMapping", "Setting.FrmMappingDetail", "Setting.FrmWebRequestDetail",
            "Tools.FrmMappingDetailView", "Setting.FrmMailSetting", "Setting.FrmMappingDetailProcessSaaS",
            "Setting.FrmWorkerAgentSetting", "Setting.FrmGroup", "Setting.FrmReadFileSetting", "Tools.FrmLicense",
            "Components.LogViewer", "Setting.FrmMappingSource", "Common.ManagementKeyDialog", "Setting.FrmStagingDetail",
            "Setting.FrmMappingSelect", "Tools.FrmViewSchedule", "Setting.FrmMappingMergeKeyDetail",
            "Setting.FrmScheduleIncrementalSettings", "Tools.FrmLogDetail", "Tools.FrmLogViewer" };

        // The screen opens from its resources: constructing it runs InitializeComponent and ApplyResources,
        // and every control it lays out gets a size.
        [Theory]
        [MemberData(nameof(Forms))]
        public void ScreenOpensFromItsResources(string name) {
            Assembly studio = typeof(StudioUtils).Assembly;
            Type type = studio.GetType("DataIntegratorStudio." + name, true);
            Assert.Contains(type.FullName + ".resources", studio.GetManifestResourceNames());
            if (Type.GetType("Mono.Runtime") != null && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return; // WinForms under Mono needs a display: .ci/test runs the tests under xvfb-run

            using (var config = new TestConfig()) {
                config.System.WorkerBasicSetting = config.Basic;
                StudioUtils.SystemSettings = config.System;
                using (var control = (Control)Activator.CreateInstance(type, true)) {
                    Assert.False(control.Size.IsEmpty, type.Name);
                    foreach (Control child in All(control))
                        Assert.False(child.Size.IsEmpty, type.Name + "." + child.Name);
                }
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }
}
