/*
 * Collects sample values for the bind variables found in a Web API endpoint template, shows the
 * resolved endpoint as they are typed, and hands the values to a caller-supplied callback that
 * retrieves the structure. The constructor builds one grid row per variable name, prefilled from
 * earlier values. Each cell edit reads the grid back into a dictionary and resolves the template
 * again for the preview. Retrieve resolves once more so that a template error appears as a
 * message. Only when the callback returns true are the values stored and DialogResult set to OK.
 */
using DataIntegratorCommon.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting
{
    public sealed class FrmWebApiBindSampleValues : Form
    {
        /// <summary>
        /// Set only after a successful retrieval; it stays null when the dialog is cancelled or the
        /// callback returns false.
        /// </summary>
        public Dictionary<string, string> Values { get; private set; }
        private readonly string template;
        /// <summary>
        /// The caller's structure retrieval, given the entered values; its bool result decides
        /// whether the dialog accepts them.
        /// </summary>
        private readonly Func<IDictionary<string, string>, bool> fetch;
        private readonly WebApiWatermarkContext watermark;
        /// <summary>
        /// Japanese text is chosen only when the UI culture's two-letter language name is "ja";
        /// every other culture gets English.
        /// </summary>
        private static bool Japanese { get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja"; } }
        private static string TextFor(string en, string ja) { return Japanese ? ja : en; }
        private readonly DataGridView grid = new DataGridView();
        private readonly Label preview = new Label();
        private readonly Label error = new Label();
        private readonly Button retrieve = new Button();
        public FrmWebApiBindSampleValues(string endpoint, IDictionary<string, string> previous, Func<IDictionary<string, string>, bool> retrieveStructure, WebApiWatermarkContext context = null)
        {
            // When no context is given, one built from the helper's default watermark time is
            // used, so resolution never receives a null context.
            template = endpoint; this.fetch = retrieveStructure; watermark = context ?? new WebApiWatermarkContext(WebApiWatermarkHelper.DefaultWatermarkUtc);
            Text = TextFor("Bind variable sample values", "バインド変数のサンプル値"); Icon = Properties.Resources.gardetra32; MaximizeBox = false; MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent; Size = new Size(650, 430); MinimumSize = Size; ShowInTaskbar = false;
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(12), ColumnCount = 1, RowCount = 5 };
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48)); layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 55)); layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 45)); layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 38));
            layout.Controls.Add(new Label { Dock = DockStyle.Fill, Text = TextFor(
                "Enter values for structure retrieval. Mapping execution uses the input mapping, not these values.",
                "構造取得に使用する値を入力してください。\nMapping実行時には、入力Mappingの値が使用されます。") }, 0, 0);
            grid.Dock = DockStyle.Fill; grid.AllowUserToAddRows = false; grid.AllowUserToDeleteRows = false; grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "variable", HeaderText = TextFor("Variable", "変数名"), ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "sample", HeaderText = TextFor("Sample value", "サンプル値") });
            // A name with no earlier value, or a null previous dictionary, starts with an empty
            // string.
            foreach (var name in WebApiEndpointTemplate.GetNames(endpoint)) grid.Rows.Add(name, previous != null && previous.ContainsKey(name) ? previous[name] : "");
            grid.CellValueChanged += delegate { UpdatePreview(); };
            preview.Dock = DockStyle.Fill; preview.AutoEllipsis = true;
            error.Dock = DockStyle.Fill; error.ForeColor = Color.Firebrick;
            layout.Controls.Add(grid, 0, 1); layout.Controls.Add(preview, 0, 2); layout.Controls.Add(error, 0, 3);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = TextFor("Cancel", "キャンセル"), DialogResult = DialogResult.Cancel, AutoSize = true };
            retrieve.Text = TextFor("Retrieve structure", "構造取得"); retrieve.AutoSize = true; retrieve.Click += delegate { Retrieve(); };
            buttons.Controls.Add(cancel); buttons.Controls.Add(retrieve);
            layout.Controls.Add(buttons, 0, 4); Controls.Add(layout);
            CancelButton = cancel; AcceptButton = retrieve; UpdatePreview();
        }
        private Dictionary<string, string> ReadValues()
        {
            grid.EndEdit(); var result = new Dictionary<string, string>(StringComparer.Ordinal);
            // Keys compare ordinally, so names differing only in case stay separate, and a
            // repeated name keeps the last row's value. An empty cell's null value becomes an
            // empty string through Convert.ToString.
            foreach (DataGridViewRow row in grid.Rows) result[(string)row.Cells[0].Value] = Convert.ToString(row.Cells[1].Value);
            return result;
        }
        /// <summary>
        /// Any failure to resolve leaves the preview showing the raw template instead of an error.
        /// </summary>
        /// <remarks>Under Mono, EndEdit in ReadValues raises CellValueChanged again while the edit commits, so a nested call returns at once.</remarks>
        private void UpdatePreview() { if (previewing) return; previewing = true; try { preview.Text = WebApiEndpointTemplate.Resolve(template, ReadValues(), watermark); } catch { preview.Text = template; } finally { previewing = false; } }
        /// <summary>
        /// Reentrancy flag for UpdatePreview; it is true only while a preview is being computed.
        /// </summary>
        private bool previewing;
        private void Retrieve()
        {
            // The button is disabled and the wait cursor shown while the callback runs
            // synchronously; the finally block restores both on every path.
            retrieve.Enabled = false; UseWaitCursor = true; error.Text = "";
            // The resolved endpoint is discarded: resolving first makes an invalid value throw
            // here, so its message goes to the error label before the callback runs. Exceptions
            // from the callback land in the same label.
            try { var values = ReadValues(); WebApiEndpointTemplate.Resolve(template, values, watermark); if (fetch(values)) { Values = values; DialogResult = DialogResult.OK; } }
            catch (Exception ex) { error.Text = ex.Message; }
            finally { retrieve.Enabled = true; UseWaitCursor = false; }
        }
    }
}
