/*
 * Hosts a log viewer control that fills the form and activates it only after the form is first
 * shown. The constructor runs the designer setup, which hooks the Load and Shown handlers, then
 * creates and docks the viewer, then applies shared form defaults. At Load the viewer gets the
 * form's location, and at Shown it is switched on.
 */
using DataIntegratorStudio.Common;

namespace DataIntegratorStudio.Tools
{
    public class FrmLogViewer : System.Windows.Forms.Form
    {
        private Components.LogViewer logViewer1;
        private System.ComponentModel.IContainer components;

        public FrmLogViewer()
        {
            this.InitializeComponent();
            this.InitializeUserComponent();
            this.IniComponentsValue();
        }
        private void InitializeUserComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLogViewer));
            this.logViewer1 = new Components.LogViewer();
            //
            // FrmLogViewer
            //
            this.SuspendLayout();
            resources.ApplyResources(this.logViewer1, "logViewer1");
            // Kept inactive here; the Shown handler turns it on once the form is visible.
            this.logViewer1.IsActive = false;
            this.logViewer1.Name = "logViewer1";
            this.Controls.Add(this.logViewer1);
            // Set after ApplyResources so the viewer fills the form even if the resources give
            // another docking.
            this.logViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResumeLayout(false);
        }
        private void IniComponentsValue()
        {
            StudioUtils.SetDefaultForm(this, false);
        }

        private void FrmLogViewer_Load(object sender, System.EventArgs e)
        {
            this.logViewer1.SetDetailDefaultPosition(this.Location);
        }

        /// <summary>
        /// The viewer exists from the constructor on, so this can be called before the form is
        /// shown.
        /// </summary>
        public void SetFilterMappingId(string mappingId, string mappingName)
        {
            this.logViewer1.SetFilterMappingId(mappingId, mappingName);
        }

        private void FrmLogViewer_Shown(object sender, System.EventArgs e)
        {
            this.logViewer1.IsActive = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                // The viewer is not in this container; as a child in Controls, the base Form
                // disposes it.
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLogViewer));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FrmLogViewer";
            this.Load += new System.EventHandler(this.FrmLogViewer_Load);
            this.Shown += new System.EventHandler(this.FrmLogViewer_Shown);
            this.ResumeLayout(false);
        }
    }
}
