/*
 * Shows a modal dialog that collects a key mode plus old and new keys, and adds an optional
 * show-passwords checkbox to forms with masked text boxes. The dialog's constructor picks the mode
 * radio, and UpdateFields then works out which rows are visible. On OK, the entered text is
 * validated and passed to the caller's Verify callback. The dialog closes only if that callback
 * returns without throwing, and Dispose blanks the key boxes. The toggle records each masked box's
 * original masking so it can restore it, and it resets to masked whenever the form is shown,
 * hidden or closed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DataIntegratorCommon.Utils;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;

namespace DataIntegratorStudio.Common
{
    internal sealed class ManagementKeyDialog : Form
    {
        /// <summary>
        /// When set, the old-key row is shown and its text is validated before any other check on
        /// OK.
        /// </summary>
        private readonly bool needsOld;
        /// <summary>
        /// Registration keeps only the new-key row, relabelled, and drops the confirm row, the
        /// generate button and the equality check.
        /// </summary>
        private readonly bool registration;
        /// <summary>
        /// Receives the chosen mode, old text and new text. If it throws one of the types caught in
        /// btnOk_Click, the dialog stays open; if it is null, OK closes after validation alone.
        /// </summary>
        internal Action<ManagementKeyMode, string, string> Verify;
        internal Action<string> CopyKeyToClipboard;
        internal Action<string> NotifyKeyGenerated;
        private IContainer components;
        private FlowLayoutPanel pnlModes;
        private TableLayoutPanel pnlLayout;
        private TableLayoutPanel pnlKeyFields;
        private TableLayoutPanel pnlKeyActions;
        private FlowLayoutPanel pnlButtons;
        private RadioButton rbSystem;
        private RadioButton rbCustomer;
        private Label lblOldKey;
        private Label lblNewKey;
        private Label lblConfirmKey;
        private TextBox txtOldKey;
        private TextBox txtNewKey;
        private TextBox txtConfirmKey;
        private Button btnCopyKey;
        private Button btnGenerate;
        private CheckBox chkShowKeys;
        private Label lblStopWorkersNotice;
        private Button btnOk;
        private Button btnCancel;

        public ManagementKeyDialog()
        {
            InitializeComponent();
            // Mono leaves a docked panel out of an AutoSize form's size and shrinks the form to its
            // borders: there the form keeps the size its resources give.
            if (Type.GetType("Mono.Runtime") != null)
            {
                AutoSize = false;
                new ComponentResourceManager(typeof(ManagementKeyDialog)).ApplyResources(this, "$this");
            }
            // The parameterless constructor assigns default callbacks, and the caller may replace
            // them.
            CopyKeyToClipboard = value => Clipboard.SetText(value, TextDataFormat.UnicodeText);
            NotifyKeyGenerated = message => MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Example: with cluster set, system is unchecked and disabled and customer is checked.
        /// With SystemManaged and selectMode false, system is checked and both radios are disabled,
        /// so the mode is fixed.
        /// </summary>
        internal ManagementKeyDialog(ManagementKeyMode mode, bool needsOld, bool registration, bool selectMode = false, bool cluster = false) : this()
        {
            this.needsOld = needsOld;
            this.registration = registration;
            Font = new Font(StudioUtils.GetFontName(), 9F);
            Text = ManagementKeyUi.Text(registration ? "Register" : "Title");
            if (registration)
            {
                lblNewKey.Text = ManagementKeyUi.Text("Current");
            }

            rbSystem.Checked = mode == ManagementKeyMode.SystemManaged && !cluster;
            rbCustomer.Checked = !rbSystem.Checked;
            rbSystem.Enabled = selectMode && !cluster;
            rbCustomer.Enabled = selectMode;
            // Setting Checked raises Mode_CheckedChanged only when the value actually changes, so
            // this call covers the case where the radios already held these values.
            UpdateFields();
        }

        /// <summary>
        /// Example: customer mode with registration and no old key shows the new-key row with its
        /// copy button, hides confirm and generate, and shows the checkbox.
        /// </summary>
        private void UpdateFields()
        {
            lblOldKey.Visible = txtOldKey.Visible = needsOld;
            txtOldKey.Enabled = needsOld;

            lblNewKey.Visible = txtNewKey.Visible = btnCopyKey.Visible = rbCustomer.Checked;
            lblConfirmKey.Visible = txtConfirmKey.Visible = rbCustomer.Checked && !registration;
            btnGenerate.Visible = rbCustomer.Checked && !registration;
            chkShowKeys.Visible = needsOld || rbCustomer.Checked;

            txtNewKey.Enabled = rbCustomer.Checked;
            txtConfirmKey.Enabled = rbCustomer.Checked && !registration;
            btnGenerate.Enabled = rbCustomer.Checked && !registration;
            // Copy needs text, and txtNewKey_TextChanged reruns this method on every edit.
            btnCopyKey.Enabled = rbCustomer.Checked && txtNewKey.TextLength > 0;
        }

        private void Mode_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFields();
        }

        private void txtNewKey_TextChanged(object sender, EventArgs e)
        {
            UpdateFields();
        }

        private void chkShowKeys_CheckedChanged(object sender, EventArgs e)
        {
            // All three boxes switch together, including any that are currently hidden.
            txtOldKey.UseSystemPasswordChar = txtNewKey.UseSystemPasswordChar = txtConfirmKey.UseSystemPasswordChar = !chkShowKeys.Checked;
        }

        private void btnGenerate_Click(object sender, EventArgs e)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode)
            {
                return;
            }

            // The same key goes into both boxes, so the equality check on OK passes without
            // retyping.
            txtNewKey.Text = ClientIdProtection.GenerateCustomerKey();
            txtConfirmKey.Text = txtNewKey.Text;
            NotifyKeyGenerated(ManagementKeyUi.Text("GeneratedKeyNotice"));
        }

        private void btnCopyKey_Click(object sender, EventArgs e)
        {
            // Enabled is checked again so that a click with no key present copies nothing.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode || !btnCopyKey.Enabled)
            {
                return;
            }

            // Clipboard access throws ExternalException when the clipboard cannot be opened; that
            // case shows a warning instead of propagating.
            try
            {
                CopyKeyToClipboard(txtNewKey.Text);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                MessageBox.Show(this, ManagementKeyUi.Text("CopyFailed"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Checks run in order: old key, new key, then equality, and the first failure throws. Only
        /// the four caught exception types are reported, leaving DialogResult unset so the dialog
        /// stays open with its text intact; any other exception propagates.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode)
            {
                return;
            }

            try
            {
                if (needsOld)
                {
                    ClientIdProtection.ValidatePassword(txtOldKey.Text);
                }
                if (rbCustomer.Checked)
                {
                    ClientIdProtection.ValidatePassword(txtNewKey.Text);
                    if (!registration && txtNewKey.Text != txtConfirmKey.Text)
                    {
                        throw new ManagementKeyException(ManagementKeyUi.Text("NotEqual"));
                    }
                }

                using (new FormBusyScope(this))
                {
                    // The customer radio maps to CustomerManaged; the caller receives
                    // the old and new text even when their rows are hidden.
                    Verify?.Invoke(rbCustomer.Checked ? ManagementKeyMode.CustomerManaged : ManagementKeyMode.SystemManaged, txtOldKey.Text, txtNewKey.Text);
                }
                // This is reached only after Verify returns normally, and setting it closes the
                // modal dialog.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex) when (ex is ManagementKeyException || ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                ManagementKeyUi.Error(ex);
            }
        }

        /// <summary>
        /// The IsDisposed guard keeps a second Dispose pass from touching disposed text boxes.
        /// </summary>
        private void ClearKeyFields()
        {
            if (!IsDisposed)
            {
                txtOldKey.Text = txtNewKey.Text = txtConfirmKey.Text = string.Empty;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Key text is blanked before the components are released.
                ClearKeyFields();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a single-column table of five auto-sized rows docked to the top. The key grid
        /// uses a fixed 175-wide label column, a stretching text column and a 90-wide column
        /// holding the copy button.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagementKeyDialog));
            pnlModes = new System.Windows.Forms.FlowLayoutPanel();
            pnlLayout = new System.Windows.Forms.TableLayoutPanel();
            pnlKeyFields = new System.Windows.Forms.TableLayoutPanel();
            pnlKeyActions = new System.Windows.Forms.TableLayoutPanel();
            pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            rbSystem = new System.Windows.Forms.RadioButton();
            rbCustomer = new System.Windows.Forms.RadioButton();
            lblOldKey = new System.Windows.Forms.Label();
            lblNewKey = new System.Windows.Forms.Label();
            lblConfirmKey = new System.Windows.Forms.Label();
            txtOldKey = new System.Windows.Forms.TextBox();
            txtNewKey = new System.Windows.Forms.TextBox();
            txtConfirmKey = new System.Windows.Forms.TextBox();
            btnCopyKey = new System.Windows.Forms.Button();
            btnGenerate = new System.Windows.Forms.Button();
            chkShowKeys = new System.Windows.Forms.CheckBox();
            lblStopWorkersNotice = new System.Windows.Forms.Label();
            btnOk = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            pnlModes.SuspendLayout();
            pnlLayout.SuspendLayout();
            pnlKeyFields.SuspendLayout();
            pnlKeyActions.SuspendLayout();
            pnlButtons.SuspendLayout();
            SuspendLayout();
            //
            // pnlLayout
            //
            resources.ApplyResources(pnlLayout, "pnlLayout");
            pnlLayout.AutoSize = true;
            pnlLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlLayout.ColumnCount = 1;
            pnlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            pnlLayout.Controls.Add(pnlModes, 0, 0);
            pnlLayout.Controls.Add(pnlKeyFields, 0, 1);
            pnlLayout.Controls.Add(pnlKeyActions, 0, 2);
            pnlLayout.Controls.Add(lblStopWorkersNotice, 0, 3);
            pnlLayout.Controls.Add(pnlButtons, 0, 4);
            pnlLayout.Dock = System.Windows.Forms.DockStyle.Top;
            pnlLayout.Name = "pnlLayout";
            pnlLayout.RowCount = 5;
            pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            //
            // pnlKeyFields
            //
            resources.ApplyResources(pnlKeyFields, "pnlKeyFields");
            pnlKeyFields.AutoSize = true;
            pnlKeyFields.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlKeyFields.ColumnCount = 3;
            pnlKeyFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 175F));
            pnlKeyFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            pnlKeyFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            pnlKeyFields.Controls.Add(lblOldKey, 0, 0);
            pnlKeyFields.Controls.Add(txtOldKey, 1, 0);
            pnlKeyFields.Controls.Add(lblNewKey, 0, 1);
            pnlKeyFields.Controls.Add(txtNewKey, 1, 1);
            pnlKeyFields.Controls.Add(btnCopyKey, 2, 1);
            pnlKeyFields.Controls.Add(lblConfirmKey, 0, 2);
            pnlKeyFields.Controls.Add(txtConfirmKey, 1, 2);
            pnlKeyFields.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlKeyFields.Name = "pnlKeyFields";
            pnlKeyFields.RowCount = 3;
            pnlKeyFields.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            pnlKeyFields.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            pnlKeyFields.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            //
            // pnlKeyActions
            //
            resources.ApplyResources(pnlKeyActions, "pnlKeyActions");
            pnlKeyActions.AutoSize = true;
            pnlKeyActions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlKeyActions.ColumnCount = 2;
            pnlKeyActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            pnlKeyActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            pnlKeyActions.Controls.Add(chkShowKeys, 0, 0);
            pnlKeyActions.Controls.Add(btnGenerate, 1, 0);
            pnlKeyActions.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlKeyActions.Name = "pnlKeyActions";
            pnlKeyActions.RowCount = 1;
            pnlKeyActions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            //
            // pnlButtons
            //
            resources.ApplyResources(pnlButtons, "pnlButtons");
            pnlButtons.AutoSize = true;
            pnlButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnOk);
            pnlButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            pnlButtons.Name = "pnlButtons";
            pnlButtons.WrapContents = false;
            //
            // pnlModes
            //
            resources.ApplyResources(pnlModes, "pnlModes");
            pnlModes.Controls.Add(rbSystem);
            pnlModes.Controls.Add(rbCustomer);
            pnlModes.Name = "pnlModes";
            pnlModes.AutoSize = true;
            pnlModes.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlModes.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlModes.WrapContents = false;
            //
            // rbSystem
            //
            resources.ApplyResources(rbSystem, "rbSystem");
            rbSystem.Name = "rbSystem";
            rbSystem.UseVisualStyleBackColor = true;
            rbSystem.CheckedChanged += Mode_CheckedChanged;
            //
            // rbCustomer
            //
            resources.ApplyResources(rbCustomer, "rbCustomer");
            rbCustomer.Name = "rbCustomer";
            rbCustomer.UseVisualStyleBackColor = true;
            rbCustomer.CheckedChanged += Mode_CheckedChanged;
            //
            // lblOldKey
            //
            resources.ApplyResources(lblOldKey, "lblOldKey");
            lblOldKey.Name = "lblOldKey";
            lblOldKey.Dock = System.Windows.Forms.DockStyle.Fill;
            lblOldKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lblNewKey
            //
            resources.ApplyResources(lblNewKey, "lblNewKey");
            lblNewKey.Name = "lblNewKey";
            lblNewKey.Dock = System.Windows.Forms.DockStyle.Fill;
            lblNewKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lblConfirmKey
            //
            resources.ApplyResources(lblConfirmKey, "lblConfirmKey");
            lblConfirmKey.Name = "lblConfirmKey";
            lblConfirmKey.Dock = System.Windows.Forms.DockStyle.Fill;
            lblConfirmKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // txtOldKey
            //
            resources.ApplyResources(txtOldKey, "txtOldKey");
            txtOldKey.Name = "txtOldKey";
            txtOldKey.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtOldKey.MaxLength = 128;
            txtOldKey.UseSystemPasswordChar = true;
            //
            // txtNewKey
            //
            resources.ApplyResources(txtNewKey, "txtNewKey");
            txtNewKey.Name = "txtNewKey";
            txtNewKey.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtNewKey.MaxLength = 128;
            txtNewKey.UseSystemPasswordChar = true;
            txtNewKey.TextChanged += txtNewKey_TextChanged;
            //
            // txtConfirmKey
            //
            resources.ApplyResources(txtConfirmKey, "txtConfirmKey");
            txtConfirmKey.Name = "txtConfirmKey";
            txtConfirmKey.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtConfirmKey.MaxLength = 128;
            txtConfirmKey.UseSystemPasswordChar = true;
            //
            // btnCopyKey
            //
            resources.ApplyResources(btnCopyKey, "btnCopyKey");
            btnCopyKey.Name = "btnCopyKey";
            btnCopyKey.Anchor = System.Windows.Forms.AnchorStyles.Right;
            btnCopyKey.Enabled = false;
            btnCopyKey.UseVisualStyleBackColor = true;
            btnCopyKey.Click += btnCopyKey_Click;
            //
            // btnGenerate
            //
            resources.ApplyResources(btnGenerate, "btnGenerate");
            btnGenerate.Name = "btnGenerate";
            btnGenerate.UseVisualStyleBackColor = true;
            btnGenerate.Click += btnGenerate_Click;
            //
            // chkShowKeys
            //
            resources.ApplyResources(chkShowKeys, "chkShowKeys");
            chkShowKeys.Name = "chkShowKeys";
            chkShowKeys.Anchor = System.Windows.Forms.AnchorStyles.Left;
            chkShowKeys.UseVisualStyleBackColor = true;
            chkShowKeys.CheckedChanged += chkShowKeys_CheckedChanged;
            //
            // lblStopWorkersNotice
            //
            resources.ApplyResources(lblStopWorkersNotice, "lblStopWorkersNotice");
            lblStopWorkersNotice.Name = "lblStopWorkersNotice";
            lblStopWorkersNotice.AutoSize = true;
            lblStopWorkersNotice.Dock = System.Windows.Forms.DockStyle.Fill;
            //
            // btnOk
            //
            resources.ApplyResources(btnOk, "btnOk");
            btnOk.Name = "btnOk";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += btnOk_Click;
            //
            // btnCancel
            //
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Name = "btnCancel";
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.UseVisualStyleBackColor = true;
            //
            // ManagementKeyDialog
            //
            resources.ApplyResources(this, "$this");
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            BackColor = Color.WhiteSmoke;
            Controls.Add(pnlLayout);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = DataIntegratorStudio.Properties.Resources.gardetra32;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ManagementKeyDialog";
            StartPosition = FormStartPosition.CenterParent;
            pnlModes.ResumeLayout(false);
            pnlModes.PerformLayout();
            pnlKeyFields.ResumeLayout(false);
            pnlKeyFields.PerformLayout();
            pnlKeyActions.ResumeLayout(false);
            pnlKeyActions.PerformLayout();
            pnlButtons.ResumeLayout(false);
            pnlButtons.PerformLayout();
            pnlLayout.ResumeLayout(false);
            pnlLayout.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }

    /// <summary>
    /// Only masked boxes present at the time of the call are tracked; boxes added later are not.
    /// </summary>
    internal static class PasswordVisibilityToggle
    {
        private sealed class Mask
        {
            internal TextBox TextBox;
            internal bool UseSystemPasswordChar;
            internal char PasswordChar;
        }

        /// <summary>
        /// Returns null when the form holds no masked box, so callers add nothing.
        /// </summary>
        private static CheckBox Create(Form form)
        {
            var masks = new List<Mask>();
            CollectMasks(form, masks);
            if (masks.Count == 0)
            {
                return null;
            }

            var check = new CheckBox
            {
                Name = "chkShowPasswords",
                Text = Properties.Resources.ShowPasswords,
                AutoSize = true,
                UseVisualStyleBackColor = true,
                Checked = false,
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            // UseSystemPasswordChar overrides PasswordChar, so it is cleared first. Example: a box
            // recorded as system-masked with PasswordChar '\0' shows plain text on show and
            // returns to system masking on hide. Disposed boxes are skipped.
            Action<bool> apply = show =>
            {
                foreach (Mask mask in masks)
                {
                    if (mask.TextBox.IsDisposed)
                    {
                        continue;
                    }
                    mask.TextBox.UseSystemPasswordChar = false;
                    mask.TextBox.PasswordChar = show ? '\0' : mask.PasswordChar;
                    mask.TextBox.UseSystemPasswordChar = !show && mask.UseSystemPasswordChar;
                }
            };
            // Unchecking raises CheckedChanged only if the box was checked, so apply(false) is
            // also called directly.
            Action reset = () =>
            {
                if (!check.IsDisposed)
                {
                    check.Checked = false;
                    apply(false);
                }
            };
            check.CheckedChanged += (sender, args) => apply(check.Checked);
            form.Shown += (sender, args) => reset();
            form.VisibleChanged += (sender, args) =>
            {
                if (!form.Visible)
                {
                    reset();
                }
            };
            form.FormClosed += (sender, args) => reset();
            return check;
        }

        /// <summary>
        /// Recurses depth-first into every child, including the children of text boxes.
        /// </summary>
        private static void CollectMasks(Control parent, List<Mask> masks)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is TextBox textBox && (textBox.UseSystemPasswordChar || textBox.PasswordChar != '\0'))
                {
                    masks.Add(new Mask
                    {
                        TextBox = textBox,
                        UseSystemPasswordChar = textBox.UseSystemPasswordChar,
                        PasswordChar = textBox.PasswordChar
                    });
                }
                CollectMasks(child, masks);
            }
        }

        /// <summary>
        /// Places the checkbox on the form, right-aligned to rightEdge and vertically centred on
        /// row. Example: row Top 10, Height 30 and a check Height of 20 give Y 15; a taller check
        /// is clamped to an offset of 0.
        /// </summary>
        internal static void AddInHeader(Form form, Control rightEdge, Control row)
        {
            CheckBox check = Create(form);
            if (check == null)
            {
                return;
            }

            form.Controls.Add(check);
            // Moving the checkbox can raise Layout again, and this flag stops that re-entry.
            bool positioning = false;
            Action position = () =>
            {
                if (positioning || check.IsDisposed)
                {
                    return;
                }
                positioning = true;
                try
                {
                    check.Location = new Point(rightEdge.Right - check.Width, row.Top + Math.Max(0, (row.Height - check.Height) / 2));
                }
                finally
                {
                    positioning = false;
                }
            };
            form.Layout += (sender, args) => position();
            check.SizeChanged += (sender, args) => position();
            // The checkbox is brought to the front so that it draws over the form's docked
            // controls.
            check.BringToFront();
            position();
        }

        internal static void AddAboveTabs(Form form, TabControl tabs)
        {
            CheckBox check = Create(form);
            if (check == null)
            {
                return;
            }

            var header = new Panel
            {
                Name = "pnlPasswordVisibility",
                Dock = DockStyle.Top
            };
            header.Controls.Add(check);
            tabs.Parent.Controls.Add(header);
            // Bringing the tabs forward makes the header take its top strip first when docking is
            // laid out.
            tabs.BringToFront();

            bool positioning = false;
            Action position = () =>
            {
                if (positioning || check.IsDisposed)
                {
                    return;
                }
                positioning = true;
                try
                {
                    // Example: font height 15 gives margin 7, so the header height is the check
                    // height plus 14 and the check sits 7 in from the right.
                    int margin = Math.Max(4, check.Font.Height / 2);
                    header.Height = check.Height + margin * 2;
                    check.Location = new Point(Math.Max(margin, header.ClientSize.Width - check.Width - margin), margin);
                }
                finally
                {
                    positioning = false;
                }
            };
            header.Layout += (sender, args) => position();
            check.SizeChanged += (sender, args) => position();
            position();
        }
    }
}
