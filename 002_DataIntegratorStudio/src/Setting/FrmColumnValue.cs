/*
 * Edits how one target column's value is produced: an origin (source column, constant, system
 * value or expression), an ordered list of transform steps that can be wired as a graph, an error
 * action with its default, and a preview run over typed sample values. Every handler writes into
 * the shared `working` clone through Pull and then refreshes grids and labels from it. The
 * `loading` flag silences the control events that these programmatic refreshes raise. The property
 * grid shows the selected step through StepView and StepProperty, which send edits back into the
 * form and open ValueItemsDialog or ConditionsDialog for operands, lists and rules. On OK or on
 * closing, an XML edit signature decides whether the edited clone or the original settings are
 * handed back.
 */
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DataIntegratorStudio.Setting
{
    /// <summary>
    /// After the dialog closes with OK, callers read ValueSettings and SelectedSource.
    /// ValueSettings is null after Reset. Choosing No in the close prompt sets both to null and
    /// returns Cancel.
    /// </summary>
    public sealed class FrmColumnValue : Form
    {
        /// <summary>
        /// Holds clones of the caller's source columns. The source combo, operand choices and
        /// reference validation read them. They leave the form only as a further clone in
        /// SelectedSource.
        /// </summary>
        private readonly List<TableColumnInfo> columns;
        /// <summary>
        /// Holds a copy of the mapping's settings, or new empty settings when the mapping has none.
        /// All editors mutate this object. Preview, validation and the edit signature all read it.
        /// </summary>
        private readonly ColumnValueSettings working;
        /// <summary>
        /// The original source and settings are kept so that an unchanged dialog can hand back
        /// clones of exactly what it received.
        /// </summary>
        private readonly TableColumnInfo originalSource;
        private readonly ColumnValueSettings originalSettings;
        /// <summary>
        /// Taken at the end of the constructor, after the first refresh. IsDataEdited compares a
        /// fresh signature against it.
        /// </summary>
        private readonly string initialSignature;
        private readonly string target;
        /// <summary>
        /// The mapping's target type as received. It is passed to ColumnValuePrivacy.ValidateTarget
        /// on every validation.
        /// </summary>
        private readonly string originalTargetType;

        public ColumnValueSettings ValueSettings { get; private set; }
        public TableColumnInfo SelectedSource { get; private set; }

        private readonly ComboBox mode = new ComboBox();
        private readonly ComboBox source = new ComboBox();
        private readonly ComboBox constantType = new ComboBox();
        private readonly ComboBox system = new ComboBox();
        private readonly ComboBox errorAction = new ComboBox();
        private readonly ComboBox defaultType = new ComboBox();
        private readonly ComboBox addKind = new ComboBox();
        private readonly TextBox baseText = new TextBox();
        private readonly TextBox fallback = new TextBox();
        private readonly Label error = new Label();
        private readonly Label hint = new Label();
        private readonly Label originDetailLabel = Label("Source");
        private readonly Label baseTextLabel = Label("Text");
        private readonly Label defaultTypeLabel = Label("DefaultType");
        private readonly Label fallbackLabel = Label("DefaultText");
        private readonly DataGridView steps = new DataGridView();
        private readonly DataGridView samples = new DataGridView();
        private readonly DataGridView results = new DataGridView();
        private readonly PropertyGrid properties = new PropertyGrid();
        private readonly Button add = new Button();
        private readonly Button up = new Button();
        private readonly Button down = new Button();
        private readonly Button ok = new Button();
        private readonly Button cancel = new Button();
        private readonly Button preview = new Button();
        private readonly Button reset = new Button();
        /// <summary>
        /// Lists the references shown as rows of the samples grid, in row order. SaveSamples pairs
        /// rows with these entries by position.
        /// </summary>
        private readonly List<ColumnValueReference> sampleReferences = new List<ColumnValueReference>();
        /// <summary>
        /// Keeps the typed sample for every reference ever shown. A reference that leaves the grid
        /// and later returns gets its earlier type and text back.
        /// </summary>
        private readonly Dictionary<ColumnValueReference, ColumnTypedValue> sampleValues = new Dictionary<ColumnValueReference, ColumnTypedValue>();
        /// <summary>
        /// Starts true so that nothing reacts while the constructor fills the controls. It is also
        /// set around every programmatic refresh of grids and combos, and event handlers return
        /// early while it is set.
        /// </summary>
        private bool loading = true;
        private readonly ComboBox outputValue = new ComboBox();
        /// <summary>
        /// Holds ids generated for steps whose Id is empty. An id is kept per step instance, so
        /// repeated StepId calls for the same step agree. These ids are never written to the step
        /// itself.
        /// </summary>
        private readonly Dictionary<ColumnTransformStep, string> graphIds = new Dictionary<ColumnTransformStep, string>();
        /// <summary>
        /// Records every control already hooked by WatchPaddingEditor, so none is subscribed twice.
        /// </summary>
        private readonly HashSet<Control> paddingEditorControls = new HashSet<Control>();
        private readonly List<PaddingInputWindow> paddingEditors = new List<PaddingInputWindow>();

        /// <summary>
        /// Controls get their initial values while loading is still true, and their event handlers
        /// are attached only afterwards. Then loading is cleared, steps and samples are refreshed
        /// once, and the initial signature is taken. The closing hook is attached last, so
        /// construction can never trigger the save prompt.
        /// </summary>
        public FrmColumnValue(ColumnMapping mapping, IEnumerable<TableColumnInfo> sourceColumns)
        {
            originalTargetType = mapping.ColumnTypeTo;
            columns = sourceColumns.Select(c => c.Clone()).ToList();
            originalSettings = mapping.ValueSettings?.Clone();
            working = mapping.ValueSettings?.Clone() ?? new ColumnValueSettings();
            originalSource = mapping.TableColumnFrom?.Clone();
            target = mapping.ColumnNameTo;
            Text = ColumnValueText.Get("Title");
            Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 9F);
            var layout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 8,
                Padding = new Padding(16, 8, 16, 8)
            };
            // The nine row styles are, in order: target label, origin section, steps and options
            // (46%, spanning into the next 40-pixel row), output and error-action strip, preview
            // area (54%), hint, error text and footer. BuildGraphControls places its strip in row
            // 4 and the preview goes to row 5.
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 108));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 46));
            layout.RowCount = 9;
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 54));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 36));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 56));
            Controls.Add(layout);
            layout.Controls.Add(new Label
            {
                Text = ColumnValueText.Get("Target") + ": " + target + "  (" + mapping.ColumnTypeTo + ")",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft
            }, 0, 0);
            // The origin section is a four-column grid. Column 3 holds a panel that stacks the
            // source, constant-type and system combos, and UpdateMode makes only the one matching
            // the mode visible. The multi-line text box spans the two rows beneath.
            var processing = Group("ValueConfiguration", StudioConsts.BackColorFrom);
            var origin = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 4,
                RowCount = 3
            };
            origin.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
            origin.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
            origin.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            origin.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            origin.Controls.Add(Label("Origin"), 0, 0);
            origin.Controls.Add(mode, 1, 0);
            origin.Controls.Add(originDetailLabel, 2, 0);
            var detail = new Panel { Dock = DockStyle.Fill };
            detail.Controls.Add(source);
            detail.Controls.Add(constantType);
            detail.Controls.Add(system);
            origin.Controls.Add(detail, 3, 0);
            source.Dock = DockStyle.Fill;
            system.Dock = DockStyle.Fill;
            origin.Controls.Add(baseTextLabel, 0, 1);
            origin.Controls.Add(baseText, 1, 1);
            origin.SetColumnSpan(baseText, 3);
            origin.SetRowSpan(baseText, 2);
            baseText.Dock = DockStyle.Fill;
            baseText.Multiline = true;
            baseText.ScrollBars = ScrollBars.Vertical;
            origin.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            origin.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            origin.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            processing.Controls.Add(origin);
            layout.Controls.Add(processing, 0, 1);
            // Each enum combo is bound to ColumnEnumChoice items whose Value is the enum member.
            // SelectedValue therefore takes and returns the enum directly.
            Choices(mode, typeof(ColumnValueMode));
            Choices(constantType, typeof(ColumnValueType));
            Choices(system, typeof(ColumnSystemValue));
            Choices(errorAction, typeof(ColumnValueErrorAction));
            Choices(defaultType, typeof(ColumnValueType));
            Choices(addKind, typeof(ColumnTransformKind));
            // Replaces the list that Choices bound on the previous line. The ValueDefault entry
            // comes first, followed by every kind whose step is not a value-default step. All
            // value-default kinds therefore appear as that single entry.
            addKind.DataSource = new[] { new ColumnEnumChoice { Value = ColumnTransformKind.ValueDefault, Text = ColumnValueText.EnumLabel(ColumnTransformKind.ValueDefault) } }.Concat(ColumnEnumChoice.For(typeof(ColumnTransformKind)).Where(c => !new ColumnTransformStep { Kind = (ColumnTransformKind)c.Value }.IsValueDefault)).ToList();
            // Expression mode is offered only when the loaded settings already use it. Otherwise
            // the mode list omits it.
            if (working.Mode != ColumnValueMode.Expression)
                mode.DataSource = ColumnEnumChoice.For(typeof(ColumnValueMode)).Where(c => (ColumnValueMode)c.Value != ColumnValueMode.Expression).ToList();
            source.DropDownStyle = ComboBoxStyle.DropDownList;
            source.DisplayMember = "SourceDisplayName";
            source.ValueMember = "ColumnName";
            source.DataSource = columns;
            StudioUtils.SetDefaultBoundComboBox(source);
            // The columns are clones, so the original source is found by ColumnName (bind
            // variables are named "BIND:" plus their name) and not by reference. A source that is not found leaves the selection empty.
            source.SelectedItem = originalSource == null ? null : columns.FirstOrDefault(c => c.ColumnName == originalSource.ColumnName);
            // These assignments run while loading is true and before any handler is attached, so
            // they only set the displayed state.
            mode.SelectedValue = working.Mode;
            constantType.SelectedValue = working.Constant == null ? ColumnValueType.String : working.Constant.Type;
            system.SelectedValue = working.SystemValue;
            // One text box serves both Expression and Constant modes. It shows the expression or
            // the constant's text, and an empty string when the constant is null.
            baseText.Text = working.Mode == ColumnValueMode.Expression ? working.Expression : (working.Constant == null ? "" : working.Constant.Text);

            var workArea = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Size = new Size(1220, 280),
                SplitterDistance = 602,
                Orientation = Orientation.Vertical
            };
            var processingSteps = Group("Steps", StudioConsts.BackColorFrom);
            var processingStepsLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2
            };
            processingStepsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            processingStepsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            // Grid makes the grid read-only by default, so the steps grid is reopened for editing
            // to let the Enabled checkbox change. Every later column is read-only.
            // BuildGraphControls adds columns 2 to 4 (input, result name, delete), matching the
            // four values that RefreshSteps adds per row.
            Grid(steps, false);
            steps.ReadOnly = false;
            steps.Columns.Add(new DataGridViewCheckBoxColumn
            {
                Name = "enabled",
                HeaderText = ColumnValueText.Get("Enabled"),
                Width = 50
            });
            steps.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "kind",
                HeaderText = ColumnValueText.Get("Operation"),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = true
            });
            processingStepsLayout.Controls.Add(steps, 0, 0);
            // The 100% column 2 is left empty so that Add sits next to the kind combo while Up and
            // Down are pushed to the right edge.
            var stepButtons = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 5,
                RowCount = 1,
                Margin = Padding.Empty
            };
            stepButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            stepButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            stepButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            stepButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            stepButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            stepButtons.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            addKind.Width = 190;
            addKind.Anchor = AnchorStyles.Left;
            stepButtons.Controls.Add(addKind, 0, 0);
            foreach (var button in new[] { add, up, down })
            {
                button.Size = new Size(76, 30);
                button.UseVisualStyleBackColor = true;
                button.Anchor = AnchorStyles.None;
            }
            stepButtons.Controls.Add(add, 1, 0);
            stepButtons.Controls.Add(up, 3, 0);
            stepButtons.Controls.Add(down, 4, 0);
            Set(add, "Add");
            Set(up, "Up");
            Set(down, "Down");
            processingStepsLayout.Controls.Add(stepButtons, 0, 1);
            processingSteps.Controls.Add(processingStepsLayout);
            workArea.Panel1.Controls.Add(processingSteps);
            var processingOptions = Group("StepOptions", StudioConsts.BackColorTo);
            properties.Dock = DockStyle.Fill;
            properties.ToolbarVisible = false;
            properties.PropertySort = PropertySort.NoSort;
            // Must run once the property grid exists. It hooks the grid's current child controls
            // and, through ControlAdded, any text boxes the grid creates later.
            InitializePaddingEditor();
            properties.ViewBackColor = Color.White;
            properties.ViewForeColor = SystemColors.ControlText;
            properties.HelpBackColor = Color.WhiteSmoke;
            properties.HelpForeColor = SystemColors.ControlText;
            properties.LineColor = StudioConsts.DgvGridColor;
            // Puts the value-default checkbox strip above the property grid inside the options
            // group.
            BuildDefaultTargets(processingOptions);
            workArea.Panel2.Controls.Add(processingOptions);
            layout.Controls.Add(workArea, 0, 2);
            layout.SetRowSpan(workArea, 2);
            // Adds the graph columns to the steps grid and the output row (row 4) to the layout.
            // It returns the right-hand strip, into which the error-action controls below go as
            // six columns of label and control.
            var graphControls = BuildGraphControls(layout);
            errorAction.Width = 110;
            defaultType.Width = 110;
            fallback.Width = 80;
            graphControls.Controls.Add(Label("ErrorAction"), 0, 0);
            graphControls.Controls.Add(errorAction, 1, 0);
            graphControls.Controls.Add(defaultTypeLabel, 2, 0);
            graphControls.Controls.Add(defaultType, 3, 0);
            graphControls.Controls.Add(fallbackLabel, 4, 0);
            graphControls.Controls.Add(fallback, 5, 0);
            // The default type falls back to String when no default value exists. The default text
            // is then empty.
            errorAction.SelectedValue = working.ErrorAction;
            defaultType.SelectedValue = working.DefaultValue == null ? ColumnValueType.String : working.DefaultValue.Type;
            fallback.Text = working.DefaultValue == null ? "" : working.DefaultValue.Text;
            foreach (Control control in graphControls.Controls) { control.Margin = new Padding(3); control.Anchor = AnchorStyles.Left; }
            fallback.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            var previewArea = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Size = new Size(1220, 220),
                SplitterDistance = 602
            };
            Grid(samples, false);
            Grid(results, true);
            // Samples columns are indexed 0 (reference), 1 (type) and 2 (text). SaveSamples reads
            // cells by these indices.
            samples.Columns.Add(new DataGridViewTextBoxColumn { Name = "ref", HeaderText = ColumnValueText.Get("Reference"), ReadOnly = true, Width = 180 });
            samples.Columns.Add(EnumColumn("type", typeof(ColumnValueType), "InputType"));
            samples.Columns.Add(new DataGridViewTextBoxColumn { Name = "text", HeaderText = ColumnValueText.Get("InputText"), AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            results.ReadOnly = true;
            results.Columns.Add("step", ColumnValueText.Get("Operation"));
            results.Columns.Add(new DataGridViewTextBoxColumn { Name = "result", HeaderText = ColumnValueText.Get("Result"), AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            var inputGroup = Group("SampleValues", StudioConsts.BackColorFrom);
            var inputLayout = new TableLayoutPanel { Dock=DockStyle.Fill, ColumnCount=1, RowCount=2, Margin=Padding.Empty };
            inputLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,100)); inputLayout.RowStyles.Add(new RowStyle(SizeType.Percent,100)); inputLayout.RowStyles.Add(new RowStyle(SizeType.Absolute,40));
            inputLayout.Controls.Add(samples,0,0);
            StudioUtils.SetMappingActionButton(preview, true);
            preview.Height = 32;
            preview.Anchor = AnchorStyles.Right;
            inputLayout.Controls.Add(preview,0,1);
            inputGroup.Controls.Add(inputLayout);
            previewArea.Panel1.Controls.Add(inputGroup);
            var results2 = Group("PreviewResults", StudioConsts.BackColorTo);
            results2.Controls.Add(results);
            previewArea.Panel2.Controls.Add(results2);
            layout.Controls.Add(previewArea, 0, 5);
            hint.Text = ColumnValueText.Get("PreviewHint");
            hint.Dock = DockStyle.Fill;
            hint.AutoEllipsis = true;
            hint.TextAlign = ContentAlignment.MiddleLeft;
            layout.Controls.Add(hint, 0, 6);
            error.ForeColor = Color.Firebrick;
            error.Dock = DockStyle.Fill;
            error.AutoEllipsis = true;
            layout.Controls.Add(error, 0, 7);
            var footer = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                RowCount = 1
            };
            // Three equal columns. Each footer button is placed by its index in the array and
            // centred by Anchor None.
            for (var i = 0; i < 3; i++) footer.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / 3));
            foreach (var button in new[] { reset, ok, cancel })
            {
                StudioUtils.SetMappingActionButton(button, false);
                button.Anchor = AnchorStyles.None;
                footer.Controls.Add(button, Array.IndexOf(new[] { reset, ok, cancel }, button), 0);
            }
            Set(preview, "PreviewRun");
            Set(reset, "Reset");
            Set(ok, "OK");
            Set(cancel, "Cancel");
            layout.Controls.Add(footer, 0, 8);
            // Both Esc and the Cancel button end in Close. Cancel carries no DialogResult of its
            // own, so ConfirmClosing decides whether to prompt, save or discard.
            CancelButton = cancel;
            cancel.DialogResult = DialogResult.None;
            cancel.Click += (s, e) => Close();
            // The layout is built for a 1220-wide work area; without a size the form opens at 300 x 300.
            ClientSize = new Size(1252, 760);
            StudioUtils.SetDefaultForm(this);
            mode.SelectedValueChanged += (s, e) => ChangeValueMode();
            // Source mode reads the chosen column as a sample input and shows it in origin labels.
            // Changing it therefore relabels operands and rebuilds the sample rows.
            source.SelectedValueChanged += (s, e) => { if (!loading) { RefreshGraphLabels(); RefreshSamples(); } };
            baseText.TextChanged += (s,e)=>{if(!loading){Pull();RefreshSamples();}};
            // A Null constant hides the text box through UpdateMode, and the constant may change
            // which sample references exist.
            constantType.SelectedValueChanged += (s,e)=>{if(loading)return;Pull();UpdateMode();RefreshSamples();};
            system.SelectedValueChanged += (s,e)=>{if(!loading)Pull();};
            // The error action and default type only change visibility. Defaults never add
            // references, so sample rows are not rebuilt.
            errorAction.SelectedValueChanged += (s,e)=>{if(loading)return;Pull();UpdateMode();};
            defaultType.SelectedValueChanged += (s,e)=>{if(loading)return;Pull();UpdateMode();};
            // Any change of the current cell rebinds the property grid and the default-target
            // strip to the step in that row.
            steps.CurrentCellChanged += (s,e)=>SelectStep();
            // Commits a checkbox click at once, so CellValueChanged fires immediately rather than
            // only when the user leaves the cell.
            steps.CurrentCellDirtyStateChanged += (s,e)=>{if(steps.IsCurrentCellDirty)steps.CommitEdit(DataGridViewDataErrorContexts.Commit);};
            // Reacts only to column 0 of an existing step row. The loading guard ignores the value
            // writes made while RefreshSteps refills the grid.
            steps.CellValueChanged += (s,e)=>{if(!loading && e.RowIndex>=0 && e.RowIndex<working.Transforms.Count && e.ColumnIndex==0)ChangeStepEnabled(e.RowIndex,Convert.ToBoolean(steps.Rows[e.RowIndex].Cells[0].Value));};
            // A step edit can rename results or change inputs and references, so labels and
            // samples are refreshed. Refresh re-reads the descriptors, whose visibility and
            // read-only state depend on other values.
            properties.PropertyValueChanged += (s,e)=>{RefreshGraphLabels();RefreshSamples();properties.Refresh();};
            // Whether the output follows the last enabled step is read before EnableGraph converts
            // the settings. The new step then takes over the output only in that case. Example:
            // with steps A and B and the output on B, adding C moves the output to C; with the
            // output on A it stays on A. A new Split step starts with an empty separator.
            add.Click += (s,e)=>{var follow=FollowsLastResult();EnableGraph();var item=new ColumnTransformStep{Kind=Get<ColumnTransformKind>(addKind)};if(item.Kind==ColumnTransformKind.Split)item.Separator=string.Empty;InitializeGraphStep(item);working.Transforms.Add(item);if(follow)working.OutputValue=new ColumnValueOperand{Mode=ColumnOperandMode.StepResult,StepId=item.Id};RefreshSteps(working.Transforms.Count-1);};
            up.Click += (s,e)=>MoveStep(-1);
            down.Click += (s,e)=>MoveStep(1);
            ok.Click += (s,e) => Commit();
            preview.Click += (s,e)=>Preview();
            reset.Click += (s,e)=>ResetSettings();
            // The first refreshes run with loading cleared so that they actually fill the grids.
            // The signature is taken only after they have pulled the controls into working.
            loading = false;
            RefreshSteps(0);
            UpdateMode();
            RefreshSamples();
            initialSignature = EditSignature();
            FormClosing += ConfirmClosing;
        }
        private static Label Label(string key) { return new Label { Text = ColumnValueText.Get(key), AutoSize = true, TextAlign = ContentAlignment.MiddleLeft, Margin = new Padding(3, 7, 3, 3) }; }
        private static GroupBox Group(string key, Color color)
        {
            return new GroupBox { Text = ColumnValueText.Get(key), BackColor = color, Dock = DockStyle.Fill, Padding = new Padding(10, 18, 10, 8), Margin = new Padding(3) };
        }
        private static void Set(Button b, string key) { b.Text = ColumnValueText.Get(key); b.Margin = new Padding(3); }
        /// <summary>
        /// Binds display text and enum value, fixes the width, and applies the studio's standard
        /// combo style.
        /// </summary>
        private static void Choices(ComboBox box, Type type)
        {
            box.DisplayMember = "Text"; box.ValueMember = "Value"; box.DataSource = ColumnEnumChoice.For(type); box.Width = 190; StudioUtils.SetDefaultBoundComboBox(box);
        }
        /// <summary>
        /// Returns default(T), which is the enum's zero member, when nothing is selected or the
        /// selected value is not a T.
        /// </summary>
        private static T Get<T>(ComboBox box) { return box.SelectedValue is T ? (T)box.SelectedValue : default(T); }
        /// <summary>
        /// Also used by ValueItemsDialog for its mode and type columns. Cell values are the enum
        /// members themselves.
        /// </summary>
        internal static DataGridViewComboBoxColumn EnumColumn(string name, Type type, string label)
        {
            return new DataGridViewComboBoxColumn { Name = name, HeaderText = ColumnValueText.Get(label), DataSource = ColumnEnumChoice.For(type), DisplayMember = "Text", ValueMember = "Value", Width = 140, FlatStyle = FlatStyle.Flat };
        }
        /// <summary>
        /// Shared with ValueItemsDialog. The output flag chooses the result colour scheme instead
        /// of the input one for cell and selection colours.
        /// </summary>
        internal static void Grid(DataGridView grid, bool output = false)
        {
            grid.Dock = DockStyle.Fill; grid.AllowUserToAddRows = false; grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false; grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect; grid.MultiSelect = false;
            StudioUtils.SetMappingDetailGridStyle(grid);
            grid.ColumnHeadersDefaultCellStyle.BackColor = SystemColors.Control; grid.ColumnHeadersDefaultCellStyle.ForeColor = SystemColors.ControlText;
            grid.DefaultCellStyle.BackColor = output ? StudioConsts.BackColorTo : StudioConsts.BackColorFrom; grid.DefaultCellStyle.ForeColor = Color.FromArgb(5, 24, 49);
            grid.DefaultCellStyle.SelectionBackColor = output ? StudioConsts.ColorMapping : StudioConsts.ColorConnection; grid.DefaultCellStyle.SelectionForeColor = grid.DefaultCellStyle.ForeColor;
        }
        /// <summary>
        /// Visibility follows the current selections. Only the detail combo for the mode is shown.
        /// The text box appears for an expression or for a constant whose type is not Null. The
        /// default type appears only when the error action is Default, and the default text only
        /// when that type is not Null as well. Example: Constant mode with type Null hides both the
        /// text box and its label.
        /// </summary>
        private void UpdateMode()
        {
            var value = Get<ColumnValueMode>(mode);
            source.Visible = value == ColumnValueMode.Source;
            constantType.Visible = value == ColumnValueMode.Constant;
            system.Visible = value == ColumnValueMode.System;
            originDetailLabel.Text = ColumnValueText.Get(value == ColumnValueMode.System ? "System" : value == ColumnValueMode.Constant ? "ConstantType" : "Source");
            originDetailLabel.Visible = value != ColumnValueMode.Expression;
            baseTextLabel.Text = ColumnValueText.Get(value == ColumnValueMode.Expression ? "Expression" : "Text");
            var text = value == ColumnValueMode.Expression || (value == ColumnValueMode.Constant && Get<ColumnValueType>(constantType) != ColumnValueType.Null);
            baseText.Visible = text; baseTextLabel.Visible = text;
            var defaults = Get<ColumnValueErrorAction>(errorAction) == ColumnValueErrorAction.Default;
            defaultType.Visible = defaults; defaultTypeLabel.Visible = defaults;
            var fallbackValue = defaults && Get<ColumnValueType>(defaultType) != ColumnValueType.Null;
            fallback.Visible = fallbackValue; fallbackLabel.Visible = fallbackValue;
            hint.Text = ColumnValueText.Get(value == ColumnValueMode.Expression ? "ExpressionHelp" : "PreviewHint");
        }
        /// <summary>
        /// Writes only the field that belongs to working.Mode, so the expression and the constant
        /// each keep their own draft while the shared text box shows one of them. The system value
        /// is always copied.
        /// </summary>
        private void SaveValueDraft()
        {
            if (working.Mode == ColumnValueMode.Expression) working.Expression = baseText.Text;
            if (working.Mode == ColumnValueMode.Constant) working.Constant = new ColumnTypedValue { Type = Get<ColumnValueType>(constantType), Text = baseText.Text };
            working.SystemValue = Get<ColumnSystemValue>(system);
        }
        /// <summary>
        /// The draft is saved while working.Mode is still the old mode, so the text lands in the
        /// right field. The new mode's text is then loaded with loading set, so TextChanged does
        /// not pull it back into the old field.
        /// </summary>
        private void ChangeValueMode()
        {
            if (loading) return;
            SaveValueDraft();
            loading = true;
            try
            {
                working.Mode = Get<ColumnValueMode>(mode);
                baseText.Text = working.Mode == ColumnValueMode.Expression ? working.Expression : (working.Constant == null ? "" : working.Constant.Text);
            }
            finally { loading = false; }
            UpdateMode(); RefreshGraphLabels(); RefreshSamples();
        }
        /// <summary>
        /// Copies all origin and error controls into working. The default value is rebuilt from its
        /// controls even when the error action is not Default.
        /// </summary>
        private void Pull()
        {
            SaveValueDraft();
            working.ErrorAction = Get<ColumnValueErrorAction>(errorAction);
            working.DefaultValue = new ColumnTypedValue { Type = Get<ColumnValueType>(defaultType), Text = fallback.Text };
        }
        /// <summary>
        /// Returns -1 when the grid has no current cell, for example when it has no rows.
        /// </summary>
        private int SelectedStep() { return steps.CurrentCell == null ? -1 : steps.CurrentCell.RowIndex; }
        private void SelectStep()
        {
            var index = SelectedStep();
            // Builds a new StepView on each selection. Out-of-range rows clear the grid.
            properties.SelectedObject = index >= 0 && index < working.Transforms.Count ? new StepView(working.Transforms[index], columns,this) : null;
            UpdateDefaultTargets();
        }
        /// <summary>
        /// Rows are rebuilt under loading so that CellValueChanged ignores the fill. A step without
        /// an explicit Input shows the input it would take by default. The index is applied only
        /// when it names an existing row, and the grid and labels are then rebound.
        /// </summary>
        private void RefreshSteps(int index)
        {
            loading = true; steps.Rows.Clear();
            foreach (var step in working.Transforms)
                steps.Rows.Add(step.Enabled, ColumnValueText.EnumLabel(step.Kind), DescribeOperand(step.Input ?? DefaultInput(step), step), StepName(step));
            if (index >= 0 && index < steps.Rows.Count) steps.CurrentCell = steps.Rows[index].Cells[1];
            loading = false; SelectStep(); RefreshGraphLabels(); RefreshSamples();
        }
        /// <summary>
        /// The step is moved first, and the graph check then runs on the result. If the check
        /// fails, the undo action puts the step back. Example: moving row 2 up sets next to 1; when
        /// graph validation rejects the new order, the step returns to 2 and the error text shows
        /// why.
        /// </summary>
        private void MoveStep(int amount)
        {
            int index = SelectedStep(), next = index + amount;
            if (index < 0 || next < 0 || next >= working.Transforms.Count) return;
            var step = working.Transforms[index];
            working.Transforms.RemoveAt(index); working.Transforms.Insert(next, step);
            if (!CheckGraphEdit(() => { working.Transforms.RemoveAt(next); working.Transforms.Insert(index, step); })) return;
            RefreshSteps(next);
        }
        /// <summary>
        /// EndEdit commits a cell still being edited before the cells are read. Rows and references
        /// are paired by position up to the shorter of the two lists. A type cell holding no
        /// ColumnValueType is stored as String.
        /// </summary>
        private void SaveSamples()
        {
            samples.EndEdit();
            for (var i = 0; i < Math.Min(sampleReferences.Count, samples.Rows.Count); i++)
                sampleValues[sampleReferences[i]] = new ColumnTypedValue { Type = samples.Rows[i].Cells[1].Value is ColumnValueType ? (ColumnValueType)samples.Rows[i].Cells[1].Value : ColumnValueType.String, Text = Convert.ToString(samples.Rows[i].Cells[2].Value) };
        }
        /// <summary>
        /// An API bind column is referenced by its bind parameter name. Any other column is
        /// referenced by its column name.
        /// </summary>
        private ColumnValueReference SourceReference()
        {
            var selected = source.SelectedItem as TableColumnInfo;
            return selected == null ? null : new ColumnValueReference { Kind = selected.SourceKind == SourceColumnKind.ApiBind ? ColumnOperandMode.Bind : ColumnOperandMode.Column, Name = selected.SourceKind == SourceColumnKind.ApiBind ? selected.BindParameterName : selected.ColumnName };
        }
        /// <summary>
        /// The source column is placed first in Source mode, and duplicates are removed. When the
        /// resulting sequence equals the rows already shown, the grid is left alone so that typed
        /// values are not disturbed. Otherwise the current texts are saved before the rows are
        /// rebuilt from sampleValues. A FormatException while reading the settings leaves the grid
        /// unchanged.
        /// </summary>
        private void RefreshSamples()
        {
            if(loading)return;
            try {
                Pull();
            var refs = ColumnValueEngine.References(working).ToList();
            var source = SourceReference();
            if (working.Mode == ColumnValueMode.Source && source != null) refs.Insert(0, source);
            refs = refs.Distinct().ToList();
            if (refs.SequenceEqual(sampleReferences)) return;
            SaveSamples(); sampleReferences.Clear(); sampleReferences.AddRange(refs);
            samples.Rows.Clear();
            foreach (var reference in refs)
            {
                ColumnTypedValue value; if (!sampleValues.TryGetValue(reference, out value)) value = new ColumnTypedValue();
                samples.Rows.Add(reference.ToString(), value.Type, value.Text);
            }
            } catch(FormatException){}
        }
        /// <summary>
        /// Each failure throws ColumnValueException. Engine rules and the target type are checked
        /// first. Source mode then needs an available source column. Finally every reference must
        /// match an available column: binds by exact parameter name, plain columns by name with
        /// case ignored.
        /// </summary>
        private void ValidateInputs()
        {
            Pull();
            ColumnValueEngine.Validate(working); ColumnValuePrivacy.ValidateTarget(working, originalTargetType);
            if (working.Mode == ColumnValueMode.Source && (source.SelectedItem == null || ((TableColumnInfo)source.SelectedItem).SourceUnavailable)) throw new ColumnValueException(ColumnValueText.Get("SourceRequired"));
            foreach (var reference in ColumnValueEngine.References(working)) if (!columns.Any(c=>!c.SourceUnavailable && (reference.Kind==ColumnOperandMode.Bind?c.SourceKind==SourceColumnKind.ApiBind&&c.BindParameterName==reference.Name:c.SourceKind==SourceColumnKind.Column&&string.Equals(c.ColumnName,reference.Name,StringComparison.OrdinalIgnoreCase)))) throw new ColumnValueException(ColumnValueText.Get("Missing",reference));
        }
        /// <summary>
        /// Only messages of the two known exception types are shown as they are. Any other
        /// exception becomes the generic invalid-settings text.
        /// </summary>
        private void ShowFailure(Exception ex)
        { error.Text = ex is ColumnValueException || ex is ColumnHashKeyException ? ex.Message : ColumnValueText.Get("Invalid", ColumnValueText.Get("Settings")); }
        private void Commit()
        {
            if (TryAcceptSettings()) Close();
        }
        /// <summary>
        /// Validation comes first. Samples are then refreshed, so rows match the current
        /// references, and saved, so every shown reference has a stored value. Each sample is
        /// converted by ColumnValueEngine.Typed into the row. The origin is the source sample in
        /// Source mode and DBNull otherwise. Each trace entry becomes a result row, with skipped
        /// steps marked NotUsed, and the final output is added last.
        /// </summary>
        private void Preview()
        {
            try {
            error.Text = ""; results.Rows.Clear();
            ValidateInputs(); RefreshSamples(); SaveSamples();
            using (var context = new ColumnValueContext())
            {
                ColumnValuePrivacy.Prepare(new[] { working }, context, StudioUtils.SystemSettings);
                var row = new ColumnValueRow { Context = context };
                foreach (var reference in sampleReferences) row.Values[reference] = ColumnValueEngine.Typed(sampleValues[reference]);
                var source = SourceReference();
                var origin = working.Mode == ColumnValueMode.Source ? row.Read(source) : DBNull.Value;
                var trace = new List<ColumnValueTrace>();
                var output = ColumnValueEngine.Evaluate(working, origin, row, target, 1, trace);
                foreach (var item in trace) results.Rows.Add(item.Step, item.IsSkipped ? ColumnValueText.Get("NotUsed") : Display(item.Value));
                results.Rows.Add(ColumnValueText.Get("Output"), Display(output));
            }
            } catch (Exception ex) { ShowFailure(ex); }
        }
        /// <summary>
        /// Strings are quoted, so an empty string shows as "" and cannot be mistaken for NULL.
        /// </summary>
        private static string Display(object value)
        {
            return ColumnValueEngine.IsNull(value) ? "NULL" : value is string ? "\"" + (string)value + "\"" : ColumnValueEngine.String(value);
        }
        /// <summary>
        /// A stored Id always wins. Otherwise the id generated for this step instance is returned,
        /// and it is created once on first request.
        /// </summary>
        private string StepId(ColumnTransformStep step)
        {
            if(!string.IsNullOrEmpty(step.Id))return step.Id;string id;if(!graphIds.TryGetValue(step,out id))graphIds[step]=id=Guid.NewGuid().ToString("N");return id;
        }
        private string StepName(ColumnTransformStep step) { return string.IsNullOrWhiteSpace(step.ResultName) ? ColumnValueText.EnumLabel(step.Kind) : step.ResultName; }
        /// <summary>
        /// The label uses the step's 1-based position in Transforms together with its result name,
        /// or its kind label when no name is set.
        /// </summary>
        private string StepLabel(ColumnTransformStep step) { return ColumnValueText.Get("StepLabel", working.Transforms.IndexOf(step) + 1, StepName(step)); }
        /// <summary>
        /// Returns the nearest enabled step before this one, or the origin when there is none.
        /// Example: for steps A (enabled), B (disabled), C, the default input of C is the result of
        /// A. A step not found in the list gets the origin.
        /// </summary>
        private ColumnValueOperand DefaultInput(ColumnTransformStep step)
        {
            var previous = working.Transforms.Take(working.Transforms.IndexOf(step)).LastOrDefault(s => s.Enabled);
            return previous == null ? new ColumnValueOperand { Mode = ColumnOperandMode.Origin } : new ColumnValueOperand { Mode = ColumnOperandMode.StepResult, StepId = StepId(previous) };
        }
        /// <summary>
        /// Converts working to its graph form and supplies StepId for the ids. Every edit that
        /// needs explicit wiring calls this first.
        /// </summary>
        private void EnableGraph() { ColumnValueGraph.Upgrade(working, StepId); }
        /// <summary>
        /// True when the settings are not yet a graph, when no step is enabled, or when the output
        /// points at the last enabled step's result.
        /// </summary>
        private bool FollowsLastResult()
        {
            var previous = working.Transforms.LastOrDefault(s => s.Enabled);
            return !working.IsGraph || previous == null || (working.OutputValue != null && working.OutputValue.Mode == ColumnOperandMode.StepResult && working.OutputValue.StepId == StepId(previous));
        }
        /// <summary>
        /// Must run before the step is appended, so that the last enabled step is an existing one
        /// and not the new step itself. The step gets a fresh id, its kind label as result name,
        /// and that step's result (or the origin) as explicit input.
        /// </summary>
        private void InitializeGraphStep(ColumnTransformStep step)
        {
            step.Id = Guid.NewGuid().ToString("N");
            step.ResultName = ColumnValueText.EnumLabel(step.Kind);
            var previous = working.Transforms.LastOrDefault(s => s.Enabled);
            step.Input = previous == null ? new ColumnValueOperand { Mode = ColumnOperandMode.Origin } : new ColumnValueOperand { Mode = ColumnOperandMode.StepResult, StepId = StepId(previous) };
            // Condition and ConditionResult start with their rule's left side and their false branch set to clones
            // of the input. The three operands are therefore separate instances that can be edited
            // independently.
            if(step.Kind==ColumnTransformKind.Condition||step.Kind==ColumnTransformKind.ConditionResult){step.Rule=new ColumnCondition{Left=step.Input.Clone()};step.WhenFalse=step.Input.Clone();}
        }
        /// <summary>
        /// The delete column stores nothing in its cells. CellFormatting paints the delete image in
        /// every data row, and a click on that column goes to RemoveGraphStep, which ignores
        /// out-of-range rows such as the header.
        /// </summary>
        private TableLayoutPanel BuildGraphControls(TableLayoutPanel layout)
        {
            steps.Columns.Add(new DataGridViewTextBoxColumn { Name = "input", HeaderText = ColumnValueText.Get("StepInput"), Width = 150, ReadOnly = true });
            steps.Columns.Add(new DataGridViewTextBoxColumn { Name = "resultName", HeaderText = ColumnValueText.Get("ResultName"), Width = 150, ReadOnly = true });
            var delete = new DataGridViewImageColumn
            {
                Name = "delete",
                HeaderText = ColumnValueText.Get("Delete"),
                Width = 36,
                MinimumWidth = 36,
                Resizable = DataGridViewTriState.False,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            delete.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            delete.DefaultCellStyle.NullValue = null;
            delete.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            steps.Columns.Add(delete);
            foreach(DataGridViewColumn column in steps.Columns)
                column.SortMode=DataGridViewColumnSortMode.NotSortable;
            steps.CellFormatting+=(s,e)=>{
                if(e.ColumnIndex==delete.Index && e.RowIndex>=0){
                    e.Value=Properties.Resources.delete;
                    e.FormattingApplied=true;
                }
            };
            steps.CellToolTipTextNeeded+=(s,e)=>{
                if(e.ColumnIndex==delete.Index && e.RowIndex>=0)
                    e.ToolTipText=ColumnValueText.Get("DeleteRow");
            };
            steps.CellContentClick+=(s,e)=>{if(e.ColumnIndex==delete.Index)RemoveGraphStep(e.RowIndex);};
            // Row 4 is split in half: the output selector on the left and the error-action strip
            // returned to the caller on the right.
            var final = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
            final.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            final.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            final.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.Controls.Add(final, 0, 4);
            var outputPanel=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=2,RowCount=1,Padding=new Padding(8,0,8,0),Margin=Padding.Empty};
            outputPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            outputPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,100));
            outputPanel.RowStyles.Add(new RowStyle(SizeType.Percent,100));
            final.Controls.Add(outputPanel,0,0);
            var outputLabel=Label("OutputValue");
            outputLabel.Margin=new Padding(3);
            outputLabel.Anchor=AnchorStyles.Left;
            outputPanel.Controls.Add(outputLabel,0,0);
            outputValue.DropDownStyle=ComboBoxStyle.DropDownList;
            outputValue.DisplayMember="Text";
            outputValue.ValueMember="Value";
            outputValue.Anchor=AnchorStyles.Left|AnchorStyles.Right;
            StudioUtils.SetDefaultBoundComboBox(outputValue);
            outputPanel.Controls.Add(outputValue,1,0);
            // The value "@origin" marks the origin, and any other value is a step id. Picking an
            // output always upgrades the settings to a graph. Loading guards this handler against
            // the DataSource and SelectedValue writes in RefreshGraphLabels.
            outputValue.SelectedValueChanged+=(s,e)=>{if(loading||outputValue.SelectedValue==null)return;var value=Convert.ToString(outputValue.SelectedValue);EnableGraph();working.OutputValue=value=="@origin"?new ColumnValueOperand{Mode=ColumnOperandMode.Origin}:new ColumnValueOperand{Mode=ColumnOperandMode.StepResult,StepId=value};RefreshGraphLabels();RefreshSamples();};
            var buttons = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 6, RowCount = 1, Padding = new Padding(8, 0, 8, 0), Margin = Padding.Empty };
            for (var i = 0; i < 5; i++) buttons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            buttons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            buttons.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            final.Controls.Add(buttons, 1, 0);
            return buttons;
        }
        /// <summary>
        /// The previous loading value is saved and restored rather than cleared, so callers already
        /// inside a loading section stay in it. While it is set, the output combo's
        /// SelectedValueChanged is ignored. The group box found two parents up from the steps grid
        /// has its caption switched between plain and graph steps.
        /// </summary>
        private void RefreshGraphLabels()
        {
            var before = loading;loading=true;
            try{
                if(steps.Parent?.Parent is GroupBox group)group.Text=ColumnValueText.Get(working.IsGraph ? "GraphSteps" : "Steps");
                for(var i=0;i<Math.Min(steps.Rows.Count,working.Transforms.Count);i++){
                    var step = working.Transforms[i];
                    // Graph mode numbers the operation, so the third step shows as "3. " followed
                    // by its kind label.
                    steps.Rows[i].Cells[1].Value = (working.IsGraph ? (i + 1) + ". " : "") + ColumnValueText.EnumLabel(step.Kind);
                    // Split and Concat show their parts. Steps that do not use an input show their
                    // rule. All other steps show the operand they read.
                    steps.Rows[i].Cells[2].Value=step.Kind==ColumnTransformKind.Split||step.Kind==ColumnTransformKind.Concat?ColumnValueText.Get("Parts"):!ColumnValueGraph.UsesInput(step)?ColumnValueText.Get("Rule"):DescribeOperand(step.Input ?? DefaultInput(step),step);
                    steps.Rows[i].Cells[3].Value=StepName(step);
                }
                // The output choices are the origin and each enabled step. In graph mode the
                // stored output is selected: its step id when it is a step result, otherwise the
                // origin. In linear mode the last enabled step is selected. Example: linear steps
                // A (enabled) and B (disabled) select A.
                var choices = new List<ColumnEnumChoice>{new ColumnEnumChoice{Value="@origin",Text=DescribeOperand(new ColumnValueOperand{Mode=ColumnOperandMode.Origin})}};
                choices.AddRange(working.Transforms.Where(s=>s.Enabled).Select(s=>new ColumnEnumChoice{Value=StepId(s),Text=StepLabel(s)}));
                var lastStep = working.Transforms.LastOrDefault(s=>s.Enabled);
                var output = working.IsGraph?(working.OutputValue!=null&&working.OutputValue.Mode==ColumnOperandMode.StepResult?working.OutputValue.StepId:"@origin"):(lastStep==null?"@origin":StepId(lastStep));
                outputValue.DataSource=choices;outputValue.SelectedValue=output;
            }finally{loading=before;}
        }
        /// <summary>
        /// Only graph settings are validated. A ColumnValueException runs the undo action and shows
        /// the message. Other exception types are not caught here.
        /// </summary>
        private bool CheckGraphEdit(Action undo)
        {
            try{if(working.IsGraph)ColumnValueGraph.Validate(working);error.Text="";return true;}
            catch(ColumnValueException ex){undo();error.Text=ex.Message;return false;}
        }
        /// <summary>
        /// The removal is tried on a clone first. For the last row, the output counts as affected
        /// when, in graph mode, the output points at the removed step, or, in linear mode, the
        /// removed step is enabled. The replacement is the last remaining enabled step, or the
        /// origin, and the confirmation names it. Example: graph steps A, B, C with the output on
        /// C; deleting C asks about moving the output to step 2 (B).
        /// </summary>
        private void RemoveGraphStep(int index)
        {
            if(index<0 || index>=working.Transforms.Count)return;
            var snapshot=working.Clone();
            var removed=snapshot.Transforms[index];
            snapshot.Transforms.RemoveAt(index);
            var affectsOutput=index==working.Transforms.Count-1
                ?working.IsGraph?working.OutputValue!=null&&working.OutputValue.Mode==ColumnOperandMode.StepResult&&working.OutputValue.StepId==removed.Id:removed.Enabled
                :false;
            string detail=null;
            if(affectsOutput){
                var replacement=snapshot.Transforms.LastOrDefault(s=>s.Enabled);
                var operand=replacement==null?new ColumnValueOperand{Mode=ColumnOperandMode.Origin}:new ColumnValueOperand{Mode=ColumnOperandMode.StepResult,StepId=replacement.Id};
                detail=replacement==null?DescribeOperand(operand):ColumnValueText.Get("StepLabel",snapshot.Transforms.IndexOf(replacement)+1,StepName(replacement));
                if(working.IsGraph)snapshot.OutputValue=operand;
            }
            // The trimmed clone must pass graph validation before the user is asked anything. On
            // failure, working is left untouched.
            try{if(working.IsGraph)ColumnValueGraph.Validate(snapshot);}catch(ColumnValueException ex){error.Text=ex.Message;return;}
            if(!StudioUtils.ShowConfirmMsg(affectsOutput?ColumnValueText.Get("DeleteStepOutputConfirm",detail):ColumnValueText.Get("DeleteRowConfirm")))return;
            // Only after confirmation is working itself trimmed, and in graph mode the output is
            // copied from the clone. The selection moves to the same index, or to the new last
            // row.
            working.Transforms.RemoveAt(index);error.Text="";
            if(affectsOutput&&working.IsGraph)working.OutputValue=snapshot.OutputValue;
            RefreshSteps(Math.Min(index,working.Transforms.Count-1));
        }
        /// <summary>
        /// Set first and validated afterwards. On rejection both the step and its checkbox are
        /// restored, the checkbox under loading so that CellValueChanged does not call back in.
        /// </summary>
        private void ChangeStepEnabled(int index,bool enabled)
        {
            var step=working.Transforms[index];var before=step.Enabled;step.Enabled=enabled;
            if(!CheckGraphEdit(()=>step.Enabled=before)){loading=true;steps.Rows[index].Cells[0].Value=before;loading=false;return;}
            RefreshGraphLabels();RefreshSamples();
        }
        /// <summary>
        /// A Current operand is shown as what it stands for: the consumer's explicit or default
        /// input, resolved one level. An Origin operand shows the source's display name in Source
        /// mode, or else the mode label. StepResult operands are matched through StepId, so
        /// generated ids also resolve. A Literal of type Null shows NULL. A Bind operand gets the
        /// "BIND:" prefix and other kinds show their plain name.
        /// </summary>
        private string DescribeOperand(ColumnValueOperand operand,ColumnTransformStep context=null)
        {
            if(operand==null)return ColumnValueText.Get("NoSource");
            if(operand.Mode==ColumnOperandMode.Current){
                var input=context?.Input ?? (context==null?null:DefaultInput(context));
                return input!=null && input.Mode!=ColumnOperandMode.Current ? DescribeOperand(input) : ColumnValueText.Get("Origin");
            }
            if(operand.Mode==ColumnOperandMode.Origin){
                var label=working.Mode==ColumnValueMode.Source?(source.SelectedItem as TableColumnInfo)?.SourceDisplayName:ColumnValueText.EnumLabel(working.Mode);
                return ColumnValueText.Get("Origin")+(string.IsNullOrEmpty(label)?"":"："+label);
            }
            if(operand.Mode==ColumnOperandMode.StepResult){
                var step=working.Transforms.FirstOrDefault(s=>StepId(s)==operand.StepId);
                return step==null?ColumnValueText.Get("NoSource"):StepLabel(step);
            }
            if(operand.Mode==ColumnOperandMode.Literal)
                return ColumnValueText.Get("Fixed",operand.Literal!=null&&operand.Literal.Type==ColumnValueType.Null?"NULL":operand.Literal==null?null:operand.Literal.Text);
            return operand.Mode==ColumnOperandMode.Bind?"BIND:"+operand.Name:operand.Name;
        }
        /// <summary>
        /// Step results offered are the enabled steps before the consumer, so a step can only read
        /// earlier results, and a null consumer gets none. Column and bind choices are the
        /// available columns of that kind, with duplicate values removed by ordinal comparison,
        /// keeping the first.
        /// </summary>
        private List<ColumnEnumChoice> OperandChoices(ColumnOperandMode mode,ColumnTransformStep consumer)
        {
            if(mode==ColumnOperandMode.StepResult){
                var position=consumer==null?0:working.Transforms.IndexOf(consumer);
                return working.Transforms.Take(position).Where(s=>s.Enabled).Select(s=>new ColumnEnumChoice{Value=StepId(s),Text=StepLabel(s)}).ToList();
            }
            return columns.Where(c=>!c.SourceUnavailable&&(mode==ColumnOperandMode.Bind?c.SourceKind==SourceColumnKind.ApiBind:c.SourceKind==SourceColumnKind.Column)).Select(c=>new ColumnEnumChoice{Value=mode==ColumnOperandMode.Bind?c.BindParameterName:c.ColumnName,Text=mode==ColumnOperandMode.Bind?c.BindParameterName:c.SourceDisplayName}).GroupBy(c=>(string)c.Value,StringComparer.Ordinal).Select(g=>g.First()).ToList();
        }
        /// <summary>
        /// Supplies the value the property grid shows for an operand property that is not set.
        /// Input falls back to the default input. ReplacementValue wraps a clone of Replacement.
        /// The plain Start, Length, Digits, Search and ReplaceWith values become literals, typed
        /// Number for ints and String otherwise. Example: Start 3 gives a Number literal with text
        /// "3".
        /// </summary>
        private ColumnValueOperand DefaultParameter(ColumnTransformStep step,string property)
        {
            if(property=="Input")return step.Input?.Clone()??DefaultInput(step);
            if(property=="ReplacementValue")return new ColumnValueOperand{Literal=step.Replacement.Clone()};
            object value=property=="StartValue"?step.Start:property=="LengthValue"?step.Length:property=="DigitsValue"?step.Digits:property=="SearchValue"?step.Search:property=="ReplaceWithValue"?step.ReplaceWith:"";
            return new ColumnValueOperand{Literal=new ColumnTypedValue{Type=value is int?ColumnValueType.Number:ColumnValueType.String,Text=Convert.ToString(value,CultureInfo.InvariantCulture)}};
        }
        /// <summary>
        /// Structural equality used to skip edits that change nothing. Typed values compare type
        /// and text. Operands compare mode plus only the field that mode uses: literal, step id, or
        /// name for Column and Bind, while other modes compare on mode alone. Lists compare
        /// pairwise with equal counts. Conditions compare by their serialized XML, and anything
        /// else falls back to Equals.
        /// </summary>
        private static bool SameEditorValue(object left,object right)
        {
            if(ReferenceEquals(left,right)||(left==null && right==null))return true;
            if(left==null||right==null)return false;
            var literal=left as ColumnTypedValue;
            if(literal!=null&&right is ColumnTypedValue)return literal.Type==((ColumnTypedValue)right).Type&&literal.Text==((ColumnTypedValue)right).Text;
            var operand=left as ColumnValueOperand;
            if(operand!=null&&right is ColumnValueOperand){
                var other=(ColumnValueOperand)right;
                return operand.Mode==other.Mode&&(operand.Mode==ColumnOperandMode.Literal?SameEditorValue(operand.Literal,other.Literal):operand.Mode==ColumnOperandMode.StepResult?operand.StepId==other.StepId:(operand.Mode!=ColumnOperandMode.Column&&operand.Mode!=ColumnOperandMode.Bind)||operand.Name==other.Name);
            }
            var supportedOperands = left as List<ColumnValueOperand>;
            if(supportedOperands!=null && right is List<ColumnValueOperand>)
            {
                var other=(List<ColumnValueOperand>)right;
                return supportedOperands.Count==other.Count&&supportedOperands.Zip(other,SameEditorValue).All(equal=>equal);
            }
            var codes = left as List<ColumnCodePair>;
            if(codes!=null&&right is List<ColumnCodePair>)
            {
                var other=(List<ColumnCodePair>)right;
                return codes.Count==other.Count&&codes.Zip(other,(a,b)=>a.From==b.From&&SameEditorValue(a.To,b.To)).All(equal=>equal);
            }
            if(left is ColumnCondition && right is ColumnCondition)
            {
                var writer=new XmlSerializer(typeof(ColumnCondition));
                using(var first=new StringWriter())
                using(var second=new StringWriter())
                {
                    writer.Serialize(first,left);
                    writer.Serialize(second,right);
                    return first.ToString()==second.ToString();
                }
            }
            return left.Equals(right);
        }
        /// <summary>
        /// True for StepResult and Origin operands, or for lists containing one. SetValue upgrades
        /// the settings to a graph before storing such a value.
        /// </summary>
        private static bool NewOperandFeatures(object value)
        {
            var operand=value as ColumnValueOperand;
            if(operand!=null)return operand.Mode==ColumnOperandMode.StepResult || operand.Mode==ColumnOperandMode.Origin;
            var operands=value as List<ColumnValueOperand>;
            return operands!=null && operands.Any(o => NewOperandFeatures(o));
        }
        /// <summary>
        /// Pull comes first so that unsaved control values count. The clone is upgraded to graph
        /// form with ids taken from the matching working step by index, so the signature is always
        /// taken of a graph form. Value-default steps are rewritten to the ValueDefault kind with
        /// explicit flags, and blank result names are filled with the kind name. The source column
        /// name is prefixed in Source mode only.
        /// </summary>
        private string EditSignature()
        {
            Pull();
            var snapshot = working.Clone();
            ColumnValueGraph.Upgrade(snapshot, step => StepId(working.Transforms[snapshot.Transforms.IndexOf(step)]));
            foreach(var step in snapshot.Transforms)
            {
                if(step.IsValueDefault)
                {
                    var nullTarget=step.DefaultsNull;
                    var emptyTarget=step.DefaultsEmpty;
                    var whitespaceTarget=step.DefaultsWhitespace;
                    step.Kind=ColumnTransformKind.ValueDefault;
                    step.ReplaceNull=nullTarget;
                    step.ReplaceEmptyString=emptyTarget;
                    step.ReplaceWhitespace=whitespaceTarget;
                }
                if(string.IsNullOrWhiteSpace(step.ResultName))step.ResultName=step.Kind.ToString();
            }
            var selected = working.Mode == ColumnValueMode.Source ? (source.SelectedItem as TableColumnInfo)?.ColumnName : null;
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(ColumnValueSettings)).Serialize(writer, snapshot);
                return selected + "\n" + writer;
            }
        }
        /// <summary>
        /// Any failure while computing the signature, other than out-of-memory or thread abort,
        /// counts as an edit. The caller then prompts or returns the working copy instead of the
        /// original.
        /// </summary>
        private bool IsDataEdited()
        {
            try { return EditSignature() != initialSignature; }
            catch(Exception ex) when(!(ex is OutOfMemoryException) && !(ex is System.Threading.ThreadAbortException)) { return true; }
        }
        /// <summary>
        /// Validation must pass first. An unedited dialog returns a clone of the original settings,
        /// which may be null, so the mapping is handed back exactly as it came. An edited dialog
        /// without a selected source keeps the original source.
        /// </summary>
        private bool TryAcceptSettings()
        {
            try
            {
                ValidateInputs();
                var edited=IsDataEdited();
                ValueSettings = edited ? working.Clone() : originalSettings?.Clone();
                SelectedSource = edited ? (source.SelectedItem as TableColumnInfo)?.Clone() ?? originalSource?.Clone() : originalSource?.Clone();
                DialogResult = DialogResult.OK;
                return true;
            }
            catch (Exception ex) { ShowFailure(ex); return false; }
        }
        /// <summary>
        /// Returns OK with no value settings and the original source. Because DialogResult is OK,
        /// ConfirmClosing lets the form close without a prompt.
        /// </summary>
        private void ResetSettings()
        {
            if (!StudioUtils.ShowConfirmMsg(ColumnValueText.Get("ResetConfirm"))) return;
            ValueSettings = null;
            SelectedSource = originalSource?.Clone();
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// An OK result closes without a prompt. Moving focus out of the property grid first
        /// applies a value still being typed there, so the signature includes it. Yes saves, and if
        /// saving fails the form stays open with the error shown. No discards both results and
        /// cancels. The third choice keeps the form open.
        /// </summary>
        private void ConfirmClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK) return;
            if(properties.ContainsFocus)ok.Focus();
            if (!IsDataEdited()) { DialogResult = DialogResult.Cancel; return; }
            var choice = StudioUtils.ShowConfirmMsgYesNoCancel(Properties.Resources.MsgQuitWithoutSave);
            if (choice == DialogResult.Yes)
            {
                if (TryAcceptSettings()) return;
                e.Cancel = true; DialogResult = DialogResult.None;
            }
            else if (choice == DialogResult.No) { ValueSettings = null; SelectedSource = null; DialogResult = DialogResult.Cancel; }
            else { e.Cancel = true; DialogResult = DialogResult.None; }
        }
        /// <summary>
        /// Reads the property grid's selected row. PaddingInputWindow uses these names to tell when
        /// one-character input rules apply.
        /// </summary>
        private bool EditingPadding=>properties.SelectedGridItem?.PropertyDescriptor?.Name=="Padding";
        private bool EditingSingleCharacter=>EditingPadding||properties.SelectedGridItem?.PropertyDescriptor?.Name=="MaskCharacter";
        private void PaddingInputError()
        {
            error.Text=ColumnValueText.Get(EditingPadding?"PaddingRequired":"MaskCharacterRequired");
        }
        /// <summary>
        /// Clears only the padding message. The MaskCharacterRequired text stays until something
        /// else overwrites it.
        /// </summary>
        private void ClearPaddingInputError()
        {
            if(error.Text==ColumnValueText.Get("PaddingRequired"))error.Text="";
        }
        /// <summary>
        /// Each hooked text box re-evaluates its length limit whenever the selected grid row
        /// changes.
        /// </summary>
        private void InitializePaddingEditor()
        {
            properties.SelectedGridItemChanged+=(s,e)=>{
                foreach(var editor in paddingEditors)editor.UpdateLimit();
            };
            WatchPaddingEditor(properties);
        }
        /// <summary>
        /// Walks the control tree recursively, and ControlAdded catches editing boxes the grid
        /// creates later. HashSet.Add returning false stops a control from being hooked twice. Each
        /// TextBox gets its own PaddingInputWindow.
        /// </summary>
        private void WatchPaddingEditor(Control control)
        {
            if(!paddingEditorControls.Add(control))return;
            control.ControlAdded+=(s,e)=>WatchPaddingEditor(e.Control);
            var editor=control as TextBox;
            if(editor!=null){
                var window=new PaddingInputWindow(this,editor);
                paddingEditors.Add(window);
                window.UpdateLimit();
            }
            foreach(Control child in control.Controls)
                WatchPaddingEditor(child);
        }
        /// <summary>
        /// A strip of three checkboxes edits the null, empty and whitespace targets of a
        /// value-default step. Those flags are hidden from the property grid.
        /// </summary>
        private readonly FlowLayoutPanel defaultTargets=new FlowLayoutPanel();
        private readonly CheckBox defaultNull=new CheckBox();
        private readonly CheckBox defaultEmpty=new CheckBox();
        private readonly CheckBox defaultWhitespace=new CheckBox();
        /// <summary>
        /// Set while UpdateDefaultTargets writes the checkboxes, so their CheckedChanged handlers
        /// do not write the values back into the step.
        /// </summary>
        private bool bindingDefaultTargets;
        /// <summary>
        /// The strip is auto-sized above the property grid and stays hidden until a value-default
        /// step is selected.
        /// </summary>
        private void BuildDefaultTargets(GroupBox group)
        {
            var layout=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=1,RowCount=2,Margin=Padding.Empty};
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent,100));
            defaultTargets.Dock=DockStyle.Fill;
            defaultTargets.AutoSize=true;
            defaultTargets.Margin=Padding.Empty;
            defaultTargets.Visible=false;
            defaultTargets.Controls.Add(new Label{Text=ColumnValueText.Get("DefaultTargets"),AutoSize=true,Margin=new Padding(0,5,8,0)});
            defaultNull.Text=ColumnValueText.Get("DefaultNull");
            defaultEmpty.Text=ColumnValueText.Get("DefaultEmpty");
            defaultWhitespace.Text=ColumnValueText.Get("DefaultWhitespace");
            foreach(var checkBox in new[]{defaultNull,defaultEmpty,defaultWhitespace}){
                checkBox.AutoSize=true;
                checkBox.Margin=new Padding(3,3,10,5);
                checkBox.CheckedChanged+=(s,e)=>ChangeDefaultTargets();
                defaultTargets.Controls.Add(checkBox);
            }
            layout.Controls.Add(defaultTargets,0,0);
            properties.Margin=Padding.Empty;
            layout.Controls.Add(properties,0,1);
            group.Controls.Add(layout);
        }
        private void UpdateDefaultTargets()
        {
            var index=SelectedStep();
            var step=index>=0&&index<working.Transforms.Count?working.Transforms[index]:null;
            bindingDefaultTargets=true;
            try
            {
                // With no step selected, the strip is hidden and all three boxes are cleared.
                defaultTargets.Visible=step!=null&&step.IsValueDefault;
                defaultNull.Checked=step!=null&&step.DefaultsNull;
                defaultEmpty.Checked=step!=null&&step.DefaultsEmpty;
                defaultWhitespace.Checked=step!=null&&step.DefaultsWhitespace;
            }
            finally{bindingDefaultTargets=false;}
        }
        /// <summary>
        /// Any value-default step is rewritten to the ValueDefault kind with its flags taken from
        /// the checkboxes. Example: a step of another value-default kind becomes ValueDefault with
        /// exactly the boxed targets set. Only the DefaultTargetsRequired message is cleared here.
        /// </summary>
        private void ChangeDefaultTargets()
        {
            if(bindingDefaultTargets)return;
            var index=SelectedStep();
            if(index<0 || index>=working.Transforms.Count)return;
            var step=working.Transforms[index];
            if(!step.IsValueDefault)return;
            step.Kind=ColumnTransformKind.ValueDefault;
            step.ReplaceNull=defaultNull.Checked;
            step.ReplaceEmptyString=defaultEmpty.Checked;
            step.ReplaceWhitespace=defaultWhitespace.Checked;
            if(error.Text==ColumnValueText.Get("DefaultTargetsRequired"))error.Text="";
            RefreshGraphLabels();
            RefreshSamples();
            properties.Refresh();
        }
        /// <summary>
        /// Presents one step to the property grid as a filtered, renamed property set. Every
        /// StepProperty reads and writes the wrapped step directly, so edits land in working at
        /// once.
        /// </summary>
        private sealed class StepView : ICustomTypeDescriptor
        {
            private readonly ColumnTransformStep step;
            private readonly List<TableColumnInfo> columns;
            private readonly Form owner;
            public StepView(ColumnTransformStep step, List<TableColumnInfo> columns,Form owner) { this.step = step; this.columns = columns;this.owner=owner; }
            /// <summary>
            /// Kind, Id, the three Replace flags and HashKeyDerivationVersion are always hidden.
            /// Input is hidden when the step uses no input. In graph mode the plain Start, Length,
            /// Digits, Search, ReplaceWith and set Replacement values give way to their operand
            /// forms. What remains is shown only if it is Enabled, ResultName, Input, the Rule of a
            /// condition kind, an operand valid for the kind, or a property whose ShouldSerialize
            /// method returns true.
            /// </summary>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                var result = new List<PropertyDescriptor>();
                foreach(PropertyDescriptor property in TypeDescriptor.GetProperties(step))
                    if(property.Name!="Kind" && property.Name!="Id" && property.Name!="ReplaceNull" && property.Name!="ReplaceEmptyString" && property.Name!="ReplaceWhitespace" && property.Name!="HashKeyDerivationVersion")
                    {
                        var graph=((FrmColumnValue)owner).working.IsGraph;
                        if(property.Name=="Input" && !ColumnValueGraph.UsesInput(step))
                            continue;
                        if(graph&&((property.Name=="Start"&&step.Kind==ColumnTransformKind.Substring)||
                            (property.Name=="Length"&&step.Kind==ColumnTransformKind.Substring)||
                            (property.Name=="Digits"&&step.Kind==ColumnTransformKind.Round)||
                            (property.Name=="Search"&&step.Kind==ColumnTransformKind.Replace)||
                            (property.Name=="ReplaceWith"&&step.Kind==ColumnTransformKind.Replace)||(property.Name=="Replacement"&&step.ShouldSerializeReplacement())))
                            continue;
                        // ReplacementValue is editable for value-default steps and for CodeMap
                        // steps whose unmatched rows take the default.
                        var valueEditor=step.IsValueDefault||(step.Kind==ColumnTransformKind.CodeMap&&step.Unmatched==ColumnUnmatchedAction.Default);
                        var dynamicOperand=(property.Name=="StartValue"&&step.Kind==ColumnTransformKind.Substring)
                            ||(property.Name=="LengthValue"&&step.Kind==ColumnTransformKind.Substring)
                            ||(property.Name=="DigitsValue"&&step.Kind==ColumnTransformKind.Round)
                            ||(property.Name=="SearchValue"&&step.Kind==ColumnTransformKind.Replace)
                            ||(property.Name=="ReplaceWithValue"&&step.Kind==ColumnTransformKind.Replace)
                            ||(property.Name=="ReplacementValue"&&valueEditor);
                        // The step's public ShouldSerialize method for the property is looked up
                        // by name. Properties without one count as having no value.
                        var method = typeof(ColumnTransformStep).GetMethod("ShouldSerialize" + property.Name);
                        var hasOperandValue=method!=null&&(bool)method.Invoke(step,null);
                        if(!(property.Name=="Enabled"||property.Name=="ResultName"||property.Name=="Input"||(property.Name=="Rule"&&(step.Kind==ColumnTransformKind.Condition||step.Kind==ColumnTransformKind.ConditionResult)))&&!dynamicOperand&&!hasOperandValue) continue;
                        result.Add(new StepProperty(property, step, columns,owner));
                    }
                return new PropertyDescriptorCollection(result.ToArray());
            }
            public PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
            public AttributeCollection GetAttributes() { return AttributeCollection.Empty; }
            public string GetClassName() { return ColumnValueText.EnumLabel(step.Kind); }
            public string GetComponentName() { return null; }
            public TypeConverter GetConverter() { return new TypeConverter(); }
            public EventDescriptor GetDefaultEvent() { return null; }
            public PropertyDescriptor GetDefaultProperty() { return null; }
            public object GetEditor(Type type) { return null; }
            public EventDescriptorCollection GetEvents() { return EventDescriptorCollection.Empty; }
            public EventDescriptorCollection GetEvents(Attribute[] attributes) { return GetEvents(); }
            public object GetPropertyOwner(PropertyDescriptor property) { return this; }
        }

        /// <summary>
        /// Wraps the step's real descriptor. RefreshPropertiesAttribute.All makes the grid re-query
        /// the whole property list after each change, so properties that depend on another value
        /// appear, hide or become read-only at once.
        /// </summary>
        private sealed class StepProperty : PropertyDescriptor
        {
            private readonly PropertyDescriptor property;
            private readonly ColumnTransformStep step;
            private readonly List<TableColumnInfo> columns;
            private readonly Form owner;
            public StepProperty(PropertyDescriptor property, ColumnTransformStep step, List<TableColumnInfo> columns,Form owner)
                : base(property.Name, new Attribute[] { new RefreshPropertiesAttribute(RefreshProperties.All) })
            {
                this.property = property; this.step = step; this.columns = columns;this.owner=owner;
            }
            /// <summary>
            /// OutOfRangeAction gets a Substring-specific label for Substring and the Split label
            /// for any other kind. Input and Condition are relabelled, and every other name is
            /// looked up as it stands.
            /// </summary>
            public override string DisplayName { get { return ColumnValueText.Get(Name == "OutOfRangeAction" ? (step.Kind == ColumnTransformKind.Substring ? "SubstringOutOfRange" : "SplitOutOfRange") : Name == "Input" ? "StepInput" : Name=="Condition"?"LegacyRule":Name); } }
            public override string Description { get {
                // Help text is chosen by name pattern in this order: out-of-range, Mask, Hash,
                // Padding, then any name containing Format or TimeZone. Otherwise the display name
                // is repeated.
                return Name == "OutOfRangeAction" ? ColumnValueText.Get("OutOfRangeHint") : Name.StartsWith("Mask", StringComparison.Ordinal) ? ColumnValueText.Get(Name == "MaskCharacter" ? "MaskCharacterRequired" : "MaskHint") : Name.StartsWith("Hash", StringComparison.Ordinal) ? ColumnValueText.Get("HashHint") : Name == "Padding" ? ColumnValueText.Get("PaddingHint") : (Name.IndexOf("Format", StringComparison.Ordinal) >= 0 || Name.IndexOf("TimeZone", StringComparison.Ordinal) >= 0 ? ColumnValueText.Get("TimeHint") : DisplayName);
            } }
            public override Type ComponentType { get { return typeof(StepView); } }
            public override Type PropertyType { get { return property.PropertyType; } }
            /// <summary>
            /// HashKeySource and Condition are never editable. Date settings lock when they cannot
            /// apply: the output format unless output is a string, the input format for ISO 8601
            /// input, and both time zones for date-only values.
            /// </summary>
            public override bool IsReadOnly { get {
                if(Name=="HashKeySource"||Name=="Condition")
                    return true;
                if(Name=="OutputFormat" && step.OutputMode!=ColumnDateOutput.String)
                    return true;
                if(Name=="InputFormat" && step.InputMode==ColumnDateInput.Iso8601)
                    return true;
                if(Name=="InputTimeZone" && step.DateOnly)
                    return true;
                if(Name=="OutputTimeZone" && step.DateOnly)
                    return true;
                return false;
            } }
            /// <summary>
            /// Reads from the wrapped step, not from the component argument. A null operand shows
            /// its default parameter and a blank result name shows the kind label, so the grid
            /// never displays an empty operand or name.
            /// </summary>
            public override object GetValue(object component)
            {
                var value=property.GetValue(step);
                if(value==null && PropertyType ==typeof(ColumnValueOperand))
                    return ((FrmColumnValue)owner).DefaultParameter(step,Name);
                return Name=="ResultName" && string.IsNullOrWhiteSpace((string)value)?ColumnValueText.EnumLabel(step.Kind):value;
            }
            /// <summary>
            /// A structurally equal value is ignored, so closing an editor unchanged neither
            /// upgrades the settings nor marks them edited. Padding and MaskCharacter reject more
            /// than one UTF-16 unit or a lone surrogate: "ab" is refused, while "x", "" and null
            /// pass.
            /// </summary>
            public override void SetValue(object component, object value) {
                if(SameEditorValue(GetValue(component),value))return;
                if(Name=="Padding"){
                    var padding=value as string;
                    if(padding!=null&&(padding.Length>1||padding.Length==1&&char.IsSurrogate(padding[0]))){
                        ((FrmColumnValue)owner).PaddingInputError();
                        return;
                    }
                    ((FrmColumnValue)owner).ClearPaddingInputError();
                }
                if(Name=="MaskCharacter"){
                    var value2=value as string;
                    if(value2!=null&&(value2.Length>1||value2.Length==1&&char.IsSurrogate(value2[0]))){
                        ((FrmColumnValue)owner).error.Text=ColumnValueText.Get("MaskCharacterRequired");
                        return;
                    }
                }
                // Enabled goes through ChangeStepEnabled so that graph validation and rollback
                // apply. The steps grid checkbox is then set to the value the step actually ended
                // with.
                if(Name=="Enabled"){
                    var form=(FrmColumnValue)owner;var index=form.working.Transforms.IndexOf(step);
                    form.ChangeStepEnabled(index,(bool)value);
                    var wasLoading=form.loading;form.loading=true;
                    try{form.steps.Rows[index].Cells[0].Value=step.Enabled;}finally{form.loading=wasLoading;}
                    return;
                }
                // Wiring-related values upgrade the settings to a graph before they are stored:
                // inputs, result names, rules, StepResult or Origin operands, and any operand
                // property ending in Value.
                if(Name=="Input"||Name=="ResultName"||Name=="Rule"||NewOperandFeatures(value)||(PropertyType==typeof(ColumnValueOperand)&&Name.EndsWith("Value",StringComparison.Ordinal)))
                    ((FrmColumnValue)owner).EnableGraph();
                property.SetValue(step, value); OnValueChanged(component, EventArgs.Empty);
            }
            public override bool CanResetValue(object c) { return false; }
            public override void ResetValue(object c) { }
            public override bool ShouldSerializeValue(object c) { return true; }
            /// <summary>
            /// Enum properties use localized labels. Format, time zone and culture offer fixed
            /// suggestions that still accept free text. Parts, Codes, operands, typed values and
            /// conditions display as one-line summaries.
            /// </summary>
            public override TypeConverter Converter { get {
                if (PropertyType.IsEnum) return new ColumnValueEnumConverter(PropertyType);
                if (Name == "InputFormat" || Name == "OutputFormat") return new TextChoices(new[] { "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd'T'HH:mm:sszzz", "yyyy-MM-dd'T'HH:mm:ss'Z'" });
                if (Name == "InputTimeZone" || Name == "OutputTimeZone") return new TextChoices(Name == "OutputTimeZone" ? new[] { "Keep", "UTC", "Tokyo Standard Time" } : new[] { "UTC", "Tokyo Standard Time" });
                if (Name == "Culture") return new TextChoices(new[] { "", "ja-JP", "en-US" });
                if (Name == "Parts" || Name == "Codes" || PropertyType == typeof(ColumnValueOperand) || PropertyType == typeof(ColumnTypedValue) || PropertyType == typeof(ColumnCondition)) return new ValueSummaryConverter((FrmColumnValue)owner,step);
                return property.Converter;
            } }
            /// <summary>
            /// Conditions open the rule tree editor. Parts, Codes, operands and typed values open
            /// the item grid, and everything else keeps its default editor.
            /// </summary>
            public override object GetEditor(Type editorBaseType) {
                if (editorBaseType == typeof(UITypeEditor))
                {
                    if(PropertyType==typeof(ColumnCondition))return new ConditionEditor((FrmColumnValue)owner,step);
                    return Name == "Parts" || Name == "Codes" || PropertyType == typeof(ColumnValueOperand) || PropertyType == typeof(ColumnTypedValue)
                        ? new ValueEditor(owner, columns, Name,step) : base.GetEditor(editorBaseType);
                }
                return base.GetEditor(editorBaseType);
            }
        }
        /// <summary>
        /// Standard values are not exclusive, so the grid shows a drop-down while still accepting
        /// typed text.
        /// </summary>
        private sealed class TextChoices : StringConverter
        {
            private readonly string[] choices;
            public TextChoices(string[] choices) { this.choices = choices; }
            public override bool GetStandardValuesSupported(ITypeDescriptorContext c) { return true; }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext c) { return false; }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext c) { return new StandardValuesCollection(choices); }
        }
        /// <summary>
        /// Summaries are built as follows. A typed value shows NULL or "type: text". An operand is
        /// described by the form when an owner is given, and otherwise by mode and name, recursing
        /// for literals. A condition shows its mode and an optional "(NOT)". A collection shows its
        /// count with the settings label, so three parts display as "3" followed by that label.
        /// </summary>
        private sealed class ValueSummaryConverter : TypeConverter
        {
            private readonly FrmColumnValue owner;
            private readonly ColumnTransformStep step;
            public ValueSummaryConverter(FrmColumnValue owner=null,ColumnTransformStep step=null){this.owner=owner;this.step=step;}
            public override bool CanConvertTo(ITypeDescriptorContext c, Type type) { return type == typeof(string) || base.CanConvertTo(c, type); }
            public override object ConvertTo(ITypeDescriptorContext c, CultureInfo culture, object value, Type type)
            {
                if (type != typeof(string)) return base.ConvertTo(c, culture, value, type);
                var literal = value as ColumnTypedValue;
                if (literal != null)
                    return literal.Type == ColumnValueType.Null ? "NULL" : ColumnValueText.EnumLabel(literal.Type) + ": " + literal.Text;
                var operand = value as ColumnValueOperand;
                if(operand!=null)return owner==null ? (operand.Mode==ColumnOperandMode.Literal?ConvertTo(c,culture,operand.Literal,type):ColumnValueText.EnumLabel(operand.Mode)+(operand.Mode==ColumnOperandMode.Current?"":": "+operand.Name)) : owner.DescribeOperand(operand,step);
                var condition = value as ColumnCondition;
                if(condition!=null)return ColumnValueText.EnumLabel(condition.Mode)+(condition.Negate?" (NOT)":"");
                var values = value as System.Collections.ICollection;
                return values == null ? "" : values.Count + " " + ColumnValueText.Get("Settings");
            }
        }
        /// <summary>
        /// Returns the dialog's value only on OK when it differs structurally. Otherwise the
        /// original instance comes back and SetValue treats it as unchanged.
        /// </summary>
        private sealed class ValueEditor : UITypeEditor
        {
            private readonly Form owner; private readonly List<TableColumnInfo> columns; private readonly string name; private readonly ColumnTransformStep step;
            public ValueEditor(Form owner, List<TableColumnInfo> columns, string name,ColumnTransformStep step=null){this.owner=owner;this.columns=columns;this.name=name;this.step=step;}
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return UITypeEditorEditStyle.Modal; }
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                using (var editor = new ValueItemsDialog(value, name, columns,owner as FrmColumnValue,step))
                    return editor.ShowDialog(owner) == DialogResult.OK && !SameEditorValue(value,editor.Value) ? editor.Value : value;
            }
        }
        /// <summary>
        /// A grid editor for four shapes: a single typed value, the code pairs of Codes, a single
        /// operand, or an operand list such as Parts. The shape follows from the original's runtime
        /// type and the property name. On OK, Value receives a new object of the same shape.
        /// </summary>
        private sealed class ValueItemsDialog : Form
        {
            private readonly object original; private readonly string name; private readonly List<TableColumnInfo> columns;private readonly FrmColumnValue graphOwner;private readonly ColumnTransformStep graphStep;
            /// <summary>
            /// UpdateOperandRow replaces and restyles cells of the row it is handling, and the grid
            /// events this raises would call it again. This flag stops that re-entry.
            /// </summary>
            private bool updatingOperand;
            public object Value { get; private set; }
            private readonly DataGridView grid = new DataGridView(); private readonly Label message = new Label();
            public ValueItemsDialog(object original, string name, List<TableColumnInfo> columns):this(original,name,columns,null,null){}
            public ValueItemsDialog(object original, string name, List<TableColumnInfo> columns,FrmColumnValue graphOwner,ColumnTransformStep graphStep)
            {
                this.original = original; this.name = name; this.columns = columns;this.graphOwner=graphOwner;this.graphStep=graphStep;
                // The title uses the property name as a text key, with Input mapped to StepInput.
                // The top label lists every source column's display name.
                Text = ColumnValueText.Get(name=="Input"?"StepInput":name); Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 9F);
                var layout = new TableLayoutPanel { Dock = DockStyle.Fill, RowCount = 3, ColumnCount = 1, Padding = new Padding(16, 8, 16, 8) };
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 40)); layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100)); layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 56));
                Controls.Add(layout);
                layout.Controls.Add(new Label { Text = string.Join(" / ", columns.Select(c => c.SourceDisplayName)), Dock = DockStyle.Fill, AutoEllipsis = true }, 0, 0);
                FrmColumnValue.Grid(grid, false);
                // Rows can be added and deleted only for Parts and Codes. A single operand or
                // typed value always has exactly one row.
                grid.AllowUserToAddRows = name == "Parts" || name == "Codes"; grid.AllowUserToDeleteRows = grid.AllowUserToAddRows;
                var typed = original is ColumnTypedValue; var codes = name == "Codes";
                if (codes) grid.Columns.Add("from", ColumnValueText.Get("From"));
                else if (!typed)
                {
                    var mode = FrmColumnValue.EnumColumn("mode", typeof(ColumnOperandMode), "Mode");
                    // StepResult is offered only when a graph owner exists. Current is kept only
                    // if the original already uses it. StepResult is also dropped when unused and
                    // no earlier enabled step exists. Current's label shows what it resolves to
                    // for this step.
                    var choices=ColumnEnumChoice.For(typeof(ColumnOperandMode)).Where(c=>graphOwner!=null||(ColumnOperandMode)c.Value!=ColumnOperandMode.StepResult).ToList();
                    if(graphOwner!=null){
                        var currentOperand=original as ColumnValueOperand;
                        var currentOperands=original as List<ColumnValueOperand>;
                        var legacyCurrent=(currentOperand?.Mode==ColumnOperandMode.Current)||(currentOperands!=null && currentOperands.Any(p=>p.Mode==ColumnOperandMode.Current));
                        choices.RemoveAll(c=>(ColumnOperandMode)c.Value==ColumnOperandMode.Current&&!legacyCurrent);
                        var currentStep=original as ColumnValueOperand;
                        var currentStepUsed=(currentStep!=null && currentStep.Mode==ColumnOperandMode.StepResult) || (currentOperands!=null && currentOperands.Any(p=>p.Mode==ColumnOperandMode.StepResult));
                        if(!currentStepUsed&&graphOwner.OperandChoices(ColumnOperandMode.StepResult,graphStep).Count==0)
                            choices.RemoveAll(c=>(ColumnOperandMode)c.Value==ColumnOperandMode.StepResult);
                        foreach(var choice in choices.Where(c=>(ColumnOperandMode)c.Value==ColumnOperandMode.Current))
                            choice.Text=graphOwner.DescribeOperand(new ColumnValueOperand{Mode=ColumnOperandMode.Current},graphStep);
                    }
                    mode.DataSource = choices;
                    grid.Columns.Add(mode);
                    grid.Columns.Add("name", ColumnValueText.Get("Reference"));
                    if(graphOwner!=null)grid.Columns["name"].Width=420;
                }
                grid.Columns.Add(FrmColumnValue.EnumColumn("type", typeof(ColumnValueType), "ConstantType"));
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "text", HeaderText = ColumnValueText.Get("Text"), AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
                layout.Controls.Add(grid, 0, 1);
                // The delete image is painted only for data rows. The new-row placeholder shows
                // none and offers no tooltip. Both a click on the image and the Delete key go
                // through the same confirmation.
                if(grid.AllowUserToDeleteRows){
                    var delete=new DataGridViewImageColumn{Name="delete",HeaderText=ColumnValueText.Get("Delete"),Width=56,MinimumWidth=56,Resizable=DataGridViewTriState.False,ReadOnly=true,SortMode=DataGridViewColumnSortMode.NotSortable};
                    delete.DefaultCellStyle.Alignment=DataGridViewContentAlignment.MiddleCenter;
                    delete.DefaultCellStyle.NullValue=null;
                    delete.HeaderCell.Style.Alignment=DataGridViewContentAlignment.MiddleCenter;
                    grid.Columns.Add(delete);
                    grid.CellFormatting+=(s,e)=>{
                        if(e.ColumnIndex==delete.Index && e.RowIndex>=0){
                            e.Value=grid.Rows[e.RowIndex].IsNewRow?null:Properties.Resources.delete;
                            e.FormattingApplied=true;
                        }
                    };
                    grid.CellToolTipTextNeeded+=(s,e)=>{
                        if(e.ColumnIndex==delete.Index && e.RowIndex>=0 && !grid.Rows[e.RowIndex].IsNewRow)
                            e.ToolTipText=ColumnValueText.Get("DeleteRow");
                    };
                    grid.CellContentClick+=(s,e)=>{if(e.ColumnIndex==delete.Index&&e.RowIndex>=0)DeleteRow(grid.Rows[e.RowIndex]);};
                    grid.UserDeletingRow+=(s,e)=>e.Cancel=!ConfirmDeleteRow(e.Row);
                }
                // Rows are filled according to the shape. An operand row carries its mode, its
                // step id or name, and its literal's type and text.
                if (typed) { var item = (ColumnTypedValue)original; grid.Rows.Add(item.Type, item.Text); }
                else if (codes) foreach (var item in (List<ColumnCodePair>)original) grid.Rows.Add(item.From, item.To.Type, item.To.Text);
                else
                {
                    var values = original is ColumnValueOperand ? new List<ColumnValueOperand> { (ColumnValueOperand)original } : (List<ColumnValueOperand>)original;
                    foreach (var item in values) grid.Rows.Add(item.Mode, item.Mode==ColumnOperandMode.StepResult ? item.StepId : item.Name, item.Literal.Type, item.Literal.Text);
                }
                if(!typed&&!codes){
                    // Existing rows are configured once, and new rows through RowsAdded. Combo
                    // edits are committed immediately. The commit handler is removed before it is
                    // added because the grid reuses its editing combo, so the handler never runs
                    // twice.
                    foreach(DataGridViewRow row in grid.Rows)UpdateOperandRow(row);
                    grid.CurrentCellDirtyStateChanged+=(s,e)=>{if(grid.IsCurrentCellDirty)grid.CommitEdit(DataGridViewDataErrorContexts.Commit);};
                    grid.EditingControlShowing+=(s,e)=>{var combo=e.Control as ComboBox;if(combo!=null){combo.SelectionChangeCommitted-=CommitOperandSelection;combo.SelectionChangeCommitted+=CommitOperandSelection;}};
                    grid.CellValueChanged+=(s,e)=>{if(e.RowIndex>=0 && (e.ColumnIndex==grid.Columns["mode"].Index || e.ColumnIndex==grid.Columns["type"].Index))UpdateOperandRow(grid.Rows[e.RowIndex]);};
                    grid.RowsAdded+=(s,e)=>{for(var i=e.RowIndex;i<e.RowIndex+e.RowCount;i++)UpdateOperandRow(grid.Rows[i]);};
                }
                // A new row starts as a String literal. The mode cell is set only for operand
                // shapes, and the type cell is set for every shape.
                grid.DefaultValuesNeeded += (s, e) => { if(!codes && !typed)e.Row.Cells["mode"].Value = ColumnOperandMode.Literal; e.Row.Cells["type"].Value = ColumnValueType.String; };
                var buttons = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1 };
                buttons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100)); buttons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180)); buttons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
                message.ForeColor = Color.Firebrick; message.Dock = DockStyle.Fill; message.AutoEllipsis = true; buttons.Controls.Add(message, 0, 0);
                var ok = new Button { Text = ColumnValueText.Get("OK") };
                var cancel = new Button { Text = ColumnValueText.Get("Cancel"), DialogResult = DialogResult.Cancel };
                StudioUtils.SetMappingActionButton(ok, false);
                StudioUtils.SetMappingActionButton(cancel, false);
                ok.Anchor=AnchorStyles.None;cancel.Anchor=AnchorStyles.None;
                buttons.Controls.Add(ok, 1, 0); buttons.Controls.Add(cancel, 2, 0);
                layout.Controls.Add(buttons, 0, 2); CancelButton = cancel;
                StudioUtils.SetDefaultForm(this);
                // Rows are read after EndEdit, skipping the placeholder row. The value
                // ColumnValueEngine.Typed returns for literals is discarded; any exception it
                // raises lands in the catch and keeps the dialog open with the invalid-settings
                // message.
                ok.Click += (s, e) =>
                {
                    try {
                        grid.EndEdit();
                        List<ColumnValueOperand> operands = new List<ColumnValueOperand>();
                        List<ColumnCodePair> pairs = new List<ColumnCodePair>();
                        foreach (DataGridViewRow row in grid.Rows)
                        {
                            if (row.IsNewRow) continue;
                            var value = new ColumnTypedValue { Type = row.Cells["type"].Value is ColumnValueType ? (ColumnValueType)row.Cells["type"].Value : ColumnValueType.String, Text = Convert.ToString(row.Cells["text"].Value) };
                            if (codes) { ColumnValueEngine.Typed(value); pairs.Add(new ColumnCodePair { From = Convert.ToString(row.Cells["from"].Value), To = value }); }
                            else if (typed) { ColumnValueEngine.Typed(value); Value = value; }
                            else {
                                var operand=row.Cells["mode"].Value is ColumnOperandMode?(ColumnOperandMode)row.Cells["mode"].Value:ColumnOperandMode.Literal;
                                if(operand==ColumnOperandMode.Literal)ColumnValueEngine.Typed(value);
                                // A StepResult operand stores its reference as StepId with no
                                // Name. Every other mode stores it as Name.
                                operands.Add(new ColumnValueOperand { Mode = operand, Name = operand==ColumnOperandMode.StepResult?null:ReferenceName(row), StepId = operand==ColumnOperandMode.StepResult?ReferenceName(row):null, Literal = value });
                            }
                        }
                        if (codes) Value = pairs;
                        else if (!typed) Value = original is ColumnValueOperand ? operands.Single() : (object)operands;
                        DialogResult = DialogResult.OK; Close();
                    } catch (Exception) { message.Text = ColumnValueText.Get("Invalid", ColumnValueText.Get("Settings")); }
                };
            }
            /// <summary>
            /// Only an existing data row, and only after the user confirms, may be deleted.
            /// </summary>
            private bool ConfirmDeleteRow(DataGridViewRow row)
            {
                return grid.AllowUserToDeleteRows && row!=null && !row.IsNewRow && StudioUtils.ShowConfirmMsg(ColumnValueText.Get("DeleteRowConfirm"));
            }
            private void DeleteRow(DataGridViewRow row)
            {
                if(row==null || row.IsNewRow || !grid.AllowUserToDeleteRows)return;
                // Pending edits must end successfully before the row is confirmed and removed.
                if(grid.EndEdit() && ConfirmDeleteRow(row))grid.Rows.Remove(row);
            }
            /// <summary>
            /// These three modes pick a named reference in the name cell. The other modes leave it
            /// disabled.
            /// </summary>
            private static bool UsesReference(ColumnOperandMode mode)
            {
                return mode==ColumnOperandMode.Column||mode==ColumnOperandMode.Bind||mode==ColumnOperandMode.StepResult;
            }
            /// <summary>
            /// Marks the cell dirty as soon as the combo selection is committed, so the dirty
            /// handler commits the value and the row updates without leaving the cell.
            /// </summary>
            private void CommitOperandSelection(object sender,EventArgs e)
            {
                grid.NotifyCurrentCellDirty(true);
            }
            /// <summary>
            /// Reference modes read the name cell. For other modes that cell may hold a
            /// description, so the reference remembered for the mode (usually none) is returned
            /// instead.
            /// </summary>
            private string ReferenceName(DataGridViewRow row)
            {
                var state=row.Tag as OperandEditState;
                if(state==null || UsesReference(state.Mode))return Convert.ToString(row.Cells["name"].Value);
                string reference;
                return state.References.TryGetValue(state.Mode,out reference)?reference:null;
            }
            /// <summary>
            /// Stored in the row's Tag. It remembers the last reference chosen under each mode, so
            /// switching from Column to Literal and back restores the column.
            /// </summary>
            private sealed class OperandEditState
            {
                public ColumnOperandMode Mode;
                public readonly Dictionary<ColumnOperandMode,string> References=new Dictionary<ColumnOperandMode,string>();
            }
            /// <summary>
            /// A row is rebuilt when it is new, when its mode changed, or when its cell type no
            /// longer matches whether the mode uses a reference. The outgoing mode's reference is
            /// saved before switching. Name is enabled only for reference modes and type only for
            /// Literal. Text is enabled only for a Literal whose type is not Null.
            /// </summary>
            private void UpdateOperandRow(DataGridViewRow row)
            {
                if(updatingOperand)return;updatingOperand=true;
                try{
                var mode=row.Cells["mode"].Value is ColumnOperandMode?(ColumnOperandMode)row.Cells["mode"].Value:ColumnOperandMode.Literal;
                var state=row.Tag as OperandEditState;
                var rebuild=state==null || state.Mode!=mode || UsesReference(mode)!=row.Cells["name"] is DataGridViewComboBoxCell;
                if(state==null){state=new OperandEditState{Mode=mode};state.References[mode]=Convert.ToString(row.Cells["name"].Value);row.Tag=state;}
                else if(UsesReference(state.Mode))state.References[state.Mode]=Convert.ToString(row.Cells["name"].Value);
                state.Mode=mode;
                string reference;state.References.TryGetValue(mode,out reference);
                DataGridViewCell referenceCell=row.Cells["name"];
                if(rebuild && UsesReference(mode)){
                    var choices=graphOwner!=null?graphOwner.OperandChoices(mode,graphStep):columns.Where(c=>!c.SourceUnavailable&&(mode==ColumnOperandMode.Bind?c.SourceKind==SourceColumnKind.ApiBind:c.SourceKind==SourceColumnKind.Column)).Select(c=>new ColumnEnumChoice{Value=mode==ColumnOperandMode.Bind?c.BindParameterName:c.ColumnName,Text=mode==ColumnOperandMode.Bind?c.BindParameterName:c.SourceDisplayName}).GroupBy(c=>(string)c.Value,StringComparer.Ordinal).Select(g=>g.First()).ToList();
                    // A stored reference missing from the choices is added as an
                    // unavailable-column entry, so the combo can still display it instead of
                    // failing to bind.
                    if(!string.IsNullOrEmpty(reference)&&!choices.Any(c=>(string)c.Value==reference))choices.Add(new ColumnEnumChoice{Value=reference,Text=new TableColumnInfo{ColumnName=reference,SourceUnavailable=true}.SourceDisplayName});
                    referenceCell=new DataGridViewComboBoxCell{DataSource=choices,DisplayMember="Text",ValueMember="Value",FlatStyle=FlatStyle.Flat,Value=string.IsNullOrEmpty(reference)?null:reference};
                } else if(rebuild)referenceCell=new DataGridViewTextBoxCell{Value=graphOwner!=null&&(mode==ColumnOperandMode.Origin||mode==ColumnOperandMode.Current)?graphOwner.DescribeOperand(new ColumnValueOperand{Mode=mode},graphStep):null};
                if(rebuild)row.Cells["name"]=referenceCell;
                SetOperandCellEnabled(referenceCell,UsesReference(mode));
                var literal=mode==ColumnOperandMode.Literal;
                SetOperandCellEnabled(row.Cells["type"],literal);
                SetOperandCellEnabled(row.Cells["text"],literal&&!(row.Cells["type"].Value is ColumnValueType && (ColumnValueType)row.Cells["type"].Value==ColumnValueType.Null));
                }finally{updatingOperand=false;}
            }
            /// <summary>
            /// A disabled cell becomes read-only and greyed, selection colours included. A disabled
            /// combo also hides its drop-down button.
            /// </summary>
            private static void SetOperandCellEnabled(DataGridViewCell cell,bool enabled)
    {
        cell.ReadOnly=!enabled;
        cell.Style.BackColor=enabled?Color.Empty:SystemColors.Control;
        cell.Style.ForeColor=enabled?Color.Empty:SystemColors.GrayText;
        cell.Style.SelectionBackColor=enabled?Color.Empty:SystemColors.Control;
        cell.Style.SelectionForeColor=enabled?Color.Empty:SystemColors.GrayText;
        var combo=cell as DataGridViewComboBoxCell;
        if(combo!=null)combo.DisplayStyle=enabled?DataGridViewComboBoxDisplayStyle.DropDownButton:DataGridViewComboBoxDisplayStyle.Nothing;
    }
        }
        /// <summary>
        /// Follows the ValueEditor pattern. The edited rule comes back only on OK and when it
        /// differs structurally, otherwise the original instance is returned.
        /// </summary>
        private sealed class ConditionEditor : UITypeEditor
        {
            private readonly FrmColumnValue owner; private readonly ColumnTransformStep step;
            public ConditionEditor(FrmColumnValue owner,ColumnTransformStep step){this.owner=owner;this.step=step;}
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context){return UITypeEditorEditStyle.Modal;}
            public override object EditValue(ITypeDescriptorContext context,IServiceProvider provider,object value)
            {using(var editor=new ConditionsDialog(owner,step,value as ColumnCondition))return editor.ShowDialog(owner)==DialogResult.OK&&!SameEditorValue(value,editor.Value)?editor.Value:value;}
        }
        /// <summary>
        /// Edits a cloned rule tree. Each tree node's Tag is its ColumnCondition, and the controls
        /// on the right mutate the selected condition in place before Rebuild redraws. OK validates
        /// the rule inside a graph-upgraded snapshot of the owner's settings before returning a
        /// clone.
        /// </summary>
        private sealed class ConditionsDialog : Form
        {
            private readonly FrmColumnValue owner;private readonly ColumnTransformStep consumer;
            private readonly ColumnCondition rule;
            private readonly TreeView tree=new TreeView();
            private readonly ComboBox mode=new ComboBox();
            private readonly ComboBox comparison=new ComboBox();
            private readonly CheckBox negate=new CheckBox();
            private readonly Button left=new Button();private readonly Button right=new Button();private readonly Button delete=new Button();
            private readonly Label error=new Label();
            private readonly TableLayoutPanel values=new TableLayoutPanel();
            /// <summary>
            /// Set while BindSelected writes the controls, so their change handlers do not write
            /// back into the condition.
            /// </summary>
            private bool binding;
            public ColumnCondition Value{get;private set;}
            private ColumnCondition Selected{get{return tree.SelectedNode==null?null:tree.SelectedNode.Tag as ColumnCondition;}}
            public ConditionsDialog(FrmColumnValue owner,ColumnTransformStep consumer,ColumnCondition initial)
            {
                this.owner=owner;this.consumer=consumer;
                // With no initial rule, the root is a comparison whose left side is the consumer's
                // explicit input or its default input.
                rule=initial==null?new ColumnCondition{Left=consumer.Input==null?owner.DefaultInput(consumer):consumer.Input.Clone()}:initial.Clone();
                Text=ColumnValueText.Get("Rule");
                var layout=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=1,RowCount=3,Padding=new Padding(16)};
                layout.RowStyles.Add(new RowStyle(SizeType.Percent,100));
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute,30));
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute,56));
                Controls.Add(layout);
                var split=new SplitContainer{Dock=DockStyle.Fill,Size=new Size(1200,550),SplitterDistance=500};
                var treeLayout=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=1,RowCount=2};
                treeLayout.RowStyles.Add(new RowStyle(SizeType.Percent,100));
                treeLayout.RowStyles.Add(new RowStyle(SizeType.Absolute,40));
                tree.Dock=DockStyle.Fill;tree.HideSelection=false;treeLayout.Controls.Add(tree,0,0);
                var buttons=new FlowLayoutPanel{Dock=DockStyle.Fill,WrapContents=false};
                var add=new Button();var addGroup=new Button();FrmColumnValue.Set(add,"AddCondition");FrmColumnValue.Set(addGroup,"AddGroup");FrmColumnValue.Set(delete,"Delete");
                foreach(var button in new[]{add,addGroup,delete}){button.AutoSize=true;buttons.Controls.Add(button);}
                treeLayout.Controls.Add(buttons,0,1);split.Panel1.Controls.Add(treeLayout);
                var editor=FrmColumnValue.Group("Rule",StudioConsts.BackColorTo);
                values.Dock=DockStyle.Top;values.AutoSize=true;values.ColumnCount=2;
                values.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute,160));values.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,100));
                FrmColumnValue.Choices(mode,typeof(ColumnConditionMode));mode.Dock=DockStyle.Fill;
                FrmColumnValue.Choices(comparison,typeof(ColumnComparison));comparison.Dock=DockStyle.Fill;
                negate.Text=ColumnValueText.Get("Negate");negate.AutoSize=true;
                values.Controls.Add(FrmColumnValue.Label("ConditionMode"),0,0);values.Controls.Add(mode,1,0);values.Controls.Add(negate,1,1);
                values.Controls.Add(FrmColumnValue.Label("Left"),0,2);values.Controls.Add(left,1,2);
                values.Controls.Add(FrmColumnValue.Label("Comparison"),0,3);values.Controls.Add(comparison,1,3);
                values.Controls.Add(FrmColumnValue.Label("Right"),0,4);values.Controls.Add(right,1,4);
                left.Dock=DockStyle.Fill;right.Dock=DockStyle.Fill;left.AutoSize=true;right.AutoSize=true;
                editor.Controls.Add(values);split.Panel2.Controls.Add(editor);
                layout.Controls.Add(split,0,0);
                error.Dock=DockStyle.Fill;error.ForeColor=Color.Firebrick;layout.Controls.Add(error,0,1);
                var footer=new FlowLayoutPanel{Dock=DockStyle.Fill,FlowDirection=FlowDirection.RightToLeft};
                var ok=new Button();var cancel=new Button();FrmColumnValue.Set(ok,"OK");FrmColumnValue.Set(cancel,"Cancel");
                StudioUtils.SetMappingActionButton(ok,false);StudioUtils.SetMappingActionButton(cancel,false);
                footer.Controls.Add(cancel);footer.Controls.Add(ok);layout.Controls.Add(footer,0,2);
                cancel.DialogResult=DialogResult.Cancel;CancelButton=cancel;StudioUtils.SetDefaultForm(this);
                tree.AfterSelect+=(s,e)=>BindSelected();
                // When a childless node leaves Compare mode, its previous comparison (or a fresh
                // one if it was not a comparison) becomes the first child and Negate is cleared.
                // Example: "X = 1" switched to All becomes All containing "X = 1".
                mode.SelectedValueChanged+=(s,e)=>{if(binding||Selected==null)return;var item=Selected;var before=item.Clone();item.Mode=FrmColumnValue.Get<ColumnConditionMode>(mode);if(item.Mode!=ColumnConditionMode.Compare&&item.Children.Count==0){item.Children.Add(before.Mode==ColumnConditionMode.Compare?before:NewComparison());item.Negate=false;}Rebuild(item);};
                comparison.SelectedValueChanged+=(s,e)=>{if(binding||Selected==null)return;Selected.Comparison=FrmColumnValue.Get<ColumnComparison>(comparison);Rebuild(Selected);};
                negate.CheckedChanged+=(s,e)=>{if(binding||Selected==null)return;Selected.Negate=negate.Checked;Rebuild(Selected);};
                left.Click+=(s,e)=>EditOperand(false);right.Click+=(s,e)=>EditOperand(true);
                add.Click+=(s,e)=>Add(false);addGroup.Click+=(s,e)=>Add(true);
                // The root has no parent and cannot be deleted. After a child is removed, its
                // parent is selected.
                delete.Click+=(s,e)=>{var node=tree.SelectedNode;if(node==null||node.Parent==null)return;var parent=(ColumnCondition)node.Parent.Tag;parent.Children.Remove((ColumnCondition)node.Tag);Rebuild(parent);};
                // The rule is tested in a clone of the owner's settings. The clone is upgraded
                // with matching ids, and the consumer is found by its index in working. A
                // ColumnValueException keeps the dialog open with its message.
                ok.Click+=(s,e)=>{try{var snapshot=owner.working.Clone();ColumnValueGraph.Upgrade(snapshot,step=>owner.StepId(owner.working.Transforms[snapshot.Transforms.IndexOf(step)]));snapshot.Transforms[owner.working.Transforms.IndexOf(consumer)].Rule=rule.Clone();ColumnValueGraph.Validate(snapshot);Value=rule.Clone();DialogResult=DialogResult.OK;Close();}catch(ColumnValueException ex){error.Text=ex.Message;}};
                Rebuild(rule);
            }
            private ColumnCondition NewComparison()
            {
                return new ColumnCondition{Left=consumer.Input==null?owner.DefaultInput(consumer):consumer.Input.Clone()};
            }
            private string Description(ColumnCondition condition)
            {
// Comparisons whose enum value is 5 or less include the right operand in the text. Group nodes
// show only their mode label.
var text=condition.Mode==ColumnConditionMode.Compare?owner.DescribeOperand(condition.Left,consumer)+" "+ColumnValueText.EnumLabel(condition.Comparison)+((int)condition.Comparison<=5?" "+owner.DescribeOperand(condition.Right,consumer):""):ColumnValueText.EnumLabel(condition.Mode);
                return condition.Negate?"NOT ("+text+")":text;
            }
            /// <summary>
            /// The tree is rebuilt recursively, with children added only for group nodes. The node
            /// for the given condition is selected, or the root when it is not found.
            /// </summary>
            private void Rebuild(ColumnCondition selected)
            {
                tree.BeginUpdate();tree.Nodes.Clear();TreeNode found=null;
                Func<ColumnCondition,TreeNode> build=null;
                build=item=>{var node=new TreeNode(Description(item)){Tag=item};if(item==selected)found=node;if(item.Mode!=ColumnConditionMode.Compare)foreach(var child in item.Children)node.Nodes.Add(build(child));return node;};
                tree.Nodes.Add(build(rule));tree.ExpandAll();tree.SelectedNode=found??tree.Nodes[0];tree.EndUpdate();BindSelected();
            }
            private void BindSelected()
            {
                if(Selected==null)return;
                binding=true;
                try{
                    mode.SelectedValue=Selected.Mode;comparison.SelectedValue=Selected.Comparison;negate.Checked=Selected.Negate;
                    bool simple=Selected.Mode==ColumnConditionMode.Compare;
                    // Layout rows 2 to 4 hold the left operand, comparison and right operand, and
                    // they show only for a comparison. Right is enabled only for comparisons
                    // numbered 5 or less, and Delete only for nodes below the root.
                    for(var row=2;row<=4;row++)foreach(Control control in values.Controls.Cast<Control>().Where(c=>values.GetRow(c)==row))control.Visible=simple;
                    left.Text=owner.DescribeOperand(Selected.Left,consumer);right.Text=owner.DescribeOperand(Selected.Right,consumer);
                    right.Enabled=simple&&(int)Selected.Comparison<=5;
                    delete.Enabled=tree.SelectedNode.Parent!=null;
                }finally{binding=false;}
            }
            /// <summary>
            /// A clone of the operand is edited in single-operand mode. The condition changes only
            /// when the dialog returns OK.
            /// </summary>
            private void EditOperand(bool isRight)
            {
                var item=Selected;if(item==null)return;
                var operand=((isRight?item.Right:item.Left)??new ColumnValueOperand()).Clone();
                using(var editor=new ValueItemsDialog(operand,"Operand",owner.columns,owner,consumer))
                if(editor.ShowDialog(this)==DialogResult.OK){if(isRight)item.Right=(ColumnValueOperand)editor.Value;else item.Left=(ColumnValueOperand)editor.Value;Rebuild(item);}
            }
            /// <summary>
            /// Nodes at tree level 14 or deeper accept no children. A comparison chosen as parent
            /// first becomes an All group holding its old self. Example: with root "X = 1"
            /// selected, Add gives All containing "X = 1" and a new comparison.
            /// </summary>
            private void Add(bool group)
            {
                var parent=Selected??rule;
                if(tree.SelectedNode!=null && tree.SelectedNode.Level>=14){error.Text=ColumnValueText.Get("Invalid",ColumnValueText.Get("Rule"));return;}
                if(parent.Mode==ColumnConditionMode.Compare){
                    var old=parent.Clone();
                    parent.Mode=ColumnConditionMode.All;parent.Negate=false;parent.Children=new List<ColumnCondition>{old};
                }
                var item=group?new ColumnCondition{Mode=ColumnConditionMode.All,Children=new List<ColumnCondition>{NewComparison()}}:NewComparison();
                parent.Children.Add(item);Rebuild(item);
            }
        }
        /// <summary>
        /// Subclasses a property grid text box's native window. While a single-character property
        /// is selected it caps MaxLength at 1, restoring the previous limit afterwards, and it
        /// blocks pastes that would break the one-character rule.
        /// </summary>
        private sealed class PaddingInputWindow : NativeWindow
        {
            private const int WM_PASTE = 0x0302;
            private readonly FrmColumnValue owner; private readonly TextBox text;
            private bool limited; private int normalLimit;
            public PaddingInputWindow(FrmColumnValue owner,TextBox text)
            {
                this.owner=owner;this.text=text;
                // The handle is reattached whenever the text box recreates it and released when it
                // is destroyed, so messages keep reaching WndProc.
                text.HandleCreated+=(s,e)=>{AssignHandle(text.Handle);UpdateLimit();};
                text.HandleDestroyed+=(s,e)=>{if(Handle!=IntPtr.Zero)ReleaseHandle();};
                text.Enter+=(s,e)=>UpdateLimit();
                text.VisibleChanged+=(s,e)=>UpdateLimit();
                // A character outside the Basic Multilingual Plane needs two UTF-16 units, which a
                // one-unit box cannot hold. Each surrogate half is therefore rejected at once with
                // the padding message.
                text.KeyPress+=(s,e)=>{
                    if(owner.EditingSingleCharacter && char.IsSurrogate(e.KeyChar)){
                        e.Handled=true;
                        owner.PaddingInputError();
                    }
                };
                if(text.IsHandleCreated)AssignHandle(text.Handle);
            }
            /// <summary>
            /// The normal limit is captured only on entering limited mode, so repeated calls never
            /// overwrite it with 1.
            /// </summary>
            public void UpdateLimit()
            {
                if(text.IsDisposed)return;
                if(owner.EditingSingleCharacter){
                    if(!limited){normalLimit=text.MaxLength;limited=true;}
                    text.MaxLength=1;
                    return;
                }
                if(limited){text.MaxLength=normalLimit;limited=false;}
            }
            /// <summary>
            /// When a single-character property is active, a paste of more than one unit or of a
            /// lone surrogate is dropped with an error, while empty and single-character text
            /// passes. Example: pasting "ab" is blocked and "x" goes through. If reading the
            /// clipboard throws ExternalException, a busy message is shown and the paste is
            /// dropped.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                if(m.Msg==WM_PASTE && owner.EditingSingleCharacter)
                {
                    try
                    {
                        var clipboard=Clipboard.GetText();
                        if(clipboard.Length>0 && (clipboard.Length!=1 || char.IsSurrogate(clipboard[0])))
                        {
                            owner.PaddingInputError();
                            return;
                        }
                    }
                    catch(System.Runtime.InteropServices.ExternalException)
                    {
                        owner.error.Text=ColumnValueText.Get("ClipboardBusy");
                        return;
                    }
                }
                base.WndProc(ref m);
            }
        }
    }
}
