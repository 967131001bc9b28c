/*
 * Hosts a LogViewer control that fills the whole form. The constructor runs the designer setup,
 * then creates and adds the viewer, then applies the shared form defaults. When the form loads,
 * the viewer gets the form's position for its detail placement. The viewer is created inactive and
 * is switched active once the form is shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DataIntegratorStudio.Common;

namespace DataIntegratorStudio.Tools
{
    public partial class FrmLogViewer : Form
    {
        public FrmLogViewer()
        {
            InitializeComponent();
            InitializeUserComponent();
            IniComponentsValue();
        }
        #region Initialize Component
        /// <summary>
        /// 사용자 정의 컨트롤 초기화
        /// </summary>
        private void InitializeUserComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLogViewer));
            this.logViewer1 = new DataIntegratorStudio.Components.LogViewer();
            this.SuspendLayout();
            // 
            // logViewer1
            // 
            resources.ApplyResources(this.logViewer1, "logViewer1");
            // Kept inactive until FrmLogViewer_Shown turns it on after the form becomes visible.
            this.logViewer1.IsActive = false;
            this.logViewer1.Name = "logViewer1";
            this.Controls.Add(this.logViewer1);
            this.logViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResumeLayout(false);
        }
        /// <summary>
        /// 각 컨트롤 초기설정값
        /// </summary>
        private void IniComponentsValue()
        {
            StudioUtils.SetDefaultForm(this, false);
        }
        #endregion
        #region Event
        private void FrmLogViewer_Load(object sender, EventArgs e)
        {
            // Passes the form's location at load time; later moves of the form are not passed on
            // here.
            logViewer1.SetDetailDefaultPosition(this.Location);
        }


        public void SetFilterMappingId(string mappingId, string mappingName)
        {
            // logViewer1 is created in the constructor, so a filter can be set before the form is
            // shown.
            logViewer1.SetFilterMappingId(mappingId, mappingName);
        }

        #endregion
        #region Field
        private DataIntegratorStudio.Components.LogViewer logViewer1;
        #endregion

        private void FrmLogViewer_Shown(object sender, EventArgs e)
        {
            this.logViewer1.IsActive = true;
        }
    }
}
