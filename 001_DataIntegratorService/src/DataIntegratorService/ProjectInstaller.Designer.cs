namespace DataIntegratorService
{
    partial class ProjectInstaller
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.DataIntegratorServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.DataIntegratorServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // DataIntegratorServiceProcessInstaller
            // 
            this.DataIntegratorServiceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.DataIntegratorServiceProcessInstaller.Password = null;
            this.DataIntegratorServiceProcessInstaller.Username = null;
            // 
            // DataIntegratorServiceInstaller
            // 
            this.DataIntegratorServiceInstaller.Description = "Simple Data Integrator Worker Agent";
            this.DataIntegratorServiceInstaller.DisplayName = "SimpleDataIntegratorWorker";
            this.DataIntegratorServiceInstaller.ServiceName = "SimpleDataIntegratorWorker";
            this.DataIntegratorServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.DataIntegratorServiceProcessInstaller,
            this.DataIntegratorServiceInstaller});
        }

        #endregion

        private System.ServiceProcess.ServiceProcessInstaller DataIntegratorServiceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller DataIntegratorServiceInstaller;
    }
}
