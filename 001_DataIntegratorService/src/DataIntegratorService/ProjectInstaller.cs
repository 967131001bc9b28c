/*
 * Installation tools find this via RunInstaller(true) and run the installers InitializeComponent
 * adds.
 */
using System.ComponentModel;
using System.Configuration.Install;

namespace DataIntegratorService
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
