/*
 * Provides a modal dialog that edits one table-mapping setting, drawn as a flow of source,
 * staging, target and outcome steps. Assigning TableMapping clones the setting into
 * _TableMappingSetting and copies its flags into the radio buttons and check boxes. It then
 * snapshots the result in SavedTableMappingSetting and lays out the source and target group boxes
 * by connection type. Detail buttons open sub-dialogs whose results are written straight into the
 * working clone, while yes/no radio states are merged only by GetTableMappingSetting. OK validates
 * with CheckInput and replaces the clone; closing compares the ToString of the current and saved
 * settings to decide whether to ask about saving.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using System.Threading;
using static DataIntegratorCommon.Common.CommonEnums;


namespace DataIntegratorStudio.Setting
{
	/// <summary>
	/// Callers set TableMapping before showing the dialog and read TableMapping back after it
	/// returns OK; the getter hands out the working copy itself.
	/// </summary>
	public class FrmMappingDetail : System.Windows.Forms.Form
	{
		/// <summary>
		/// DbTypeFrom and DbTypeTo are assigned only in SetDbType, so they keep the enum default if
		/// the connection lookups fail; read-file handling, staging retention and
		/// GetTableMappingSetting all branch on them.
		/// </summary>
		private DatabaseType DbTypeFrom;
		private DatabaseType DbTypeTo;
        /// <summary>
        /// Stays null when SetDbType never runs, in which case SetUpdateMergeEnabled returns early
        /// and FrmStagingDetail receives null.
        /// </summary>
        private ConnectionTaskSetting ConnTo;

		/// <summary>
		/// Raised only around the programmatic uncheck in chkDeleteTargetData_CheckedChanged, so
		/// the CheckedChanged event that uncheck raises is ignored instead of asking again.
		/// </summary>
		private bool _suppressCheckEvent;
		/// <summary>
		/// True while LoadTableMappingSetting copies values into controls, so loading a setting
		/// that already deletes target data shows no confirmation.
		/// </summary>
		private bool _isInitializing;

		/// <summary>
		/// Working copy that detail dialogs write into directly; radio-button choices reach it only
		/// through GetTableMappingSetting, called from SaveData.
		/// </summary>
		private TableMappingSetting _TableMappingSetting = new TableMappingSetting();
		/// <summary>
		/// Baseline for IsDataEdited, captured after loading and again after each successful save.
		/// </summary>
		private TableMappingSetting SavedTableMappingSetting = new TableMappingSetting();


		/// <summary>
		/// The designer controls must exist before positions and colours are applied; the
		/// data-dependent layout runs later, when TableMapping is assigned.
		/// </summary>
		public FrmMappingDetail()
		{
			//
			// Windows フォーム デザイナに必要です。
			//
			InitializeComponent();

			this.InitializeComponentPosition();

			this.InitializeComponentValues();
		}

		/// <summary>
		/// Runs at the end of LoadTableMappingSetting, after the radio buttons hold the loaded
		/// values, so each SetProcessordEnableVisible call reads the loaded Checked state and the
		/// loaded detail text.
		/// </summary>
		private void InitializeComponentVisible()
		{
			this.SetProcessordEnableVisible(this.rbSourcePreYes, this.pnlSourcePre, this.btnSourcePreDetail, this.lblSourcePreDetail, this._TableMappingSetting.PreprocessorSourceSqlDetail);
			this.SetProcessordEnableVisible(this.rbSourcePostYes, this.pnlSourcePost, this.btnSourcePostDetail, this.lblSourcePostDetail, this._TableMappingSetting.PostprocessorSourceSqlDetail);
			this.SetProcessordEnableVisible(this.rbTargetPreYes, this.pnlTargetPre, this.btnTargetPreDetail, this.lblTargetPreDetail, this._TableMappingSetting.PreprocessorTargetSqlDetail);
			this.SetProcessordEnableVisible(this.rbTargetPostYes, this.pnlTargetPost, this.btnTargetPostDetail, this.lblTargetPostDetail, this._TableMappingSetting.PostprocessorTargetSqlDetail);
			// Dropping the staging table has no detail dialog, so a null button and empty text are
			// passed and only the box colouring follows the radio.
			this.SetProcessordEnableVisible(this.rbDropStagingYes, this.pnlDropStaging, null, this.lblDropStaging, string.Empty);
			this.SetProcessordEnableVisible(this.rbOnSuccessYes, this.pnlOnSuccess, this.btnOnSuccess, this.lblOnSuccess, this._TableMappingSetting.HaveProcessorOnSuccess);
			this.SetProcessordEnableVisible(this.rbOnFailureYes, this.pnlOnFailure, this.btnOnFailure, this.lblOnFailure, this._TableMappingSetting.HaveProcessorOnFailure);

			this.SetProcessordEnableVisible(this.rbOnNoDataYes, this.pnlOnNoData, this.btnOnNoData, this.lblOnNoData, this._TableMappingSetting.HaveProcessorOnNoData);

			this.SetProcessordEnableVisible(this.rbSaaSSaveresultFileYes, this.pnlSaaSSaveResultFile, this.btnSaaSSaveresultFileDetail, this.lblSaaSSaveresultFileDetail, this._TableMappingSetting.SaveSaaSResultFile);
			// The ID-sync button shows its configured icon only when Enable and HaveDetail are
			// both true; a null SalesforceTarget or SalesforceIdSync makes the expression false.
			this.SetProcessordEnableVisible(this.rbSaaSUpdateSouceDbIDYes, this.pnlSaaSUpdateSouceDbID, this.btnSaaSUpdateSouceDbIDDetail, this.lblSaaSUpdateSouceDbIDDetail, this._TableMappingSetting.SalesforceTarget?.SalesforceIdSync?.Enable == true && this._TableMappingSetting.SalesforceTarget?.SalesforceIdSync?.HaveDetail ==true);
			//blue boxes
			this.SetProcessBox(this.pnlTask, this.lblTaskName, true);
			this.SetProcessBox(this.pnlStaging, this.lblStaging, true);
			this.SetProcessBox(this.pnlDataUpdate, this.lblDataUpdate, true);
			this.SetProcessBox(this.pnlFileTo, this.lblFileTo, true);
			this.SetProcessBox(this.pnlSaaSDataUpdate, this.lblSaaSDataUpdate, true);
			this.SetProcessBox(this.pnlRead, this.lblRead, true);
			this.SetProcessBox(this.pnlReadFile, this.lblReadFileDetail, true);
            this.SetProcessBox(this.pnlSaaSFrom, this.lblSaaSFrom, true);

			this.SetStagingDetailButton(this.btnStagingDetail, this._TableMappingSetting.HaveStagingDetail);

			// The bind-value button is shown only for mappings with input mapping.
			this.btnBindValueSource.Visible = this._TableMappingSetting.HaveInputMapping;
            // Starts as a fresh instance and is replaced by ref in the lookup below; ConnFrom is
            // read afterwards to detect web sources.
            ConnectionTaskSetting ConnFrom = new DataIntegratorCommon.Setting.ConnectionTaskSetting();
            // This local hides the ConnTo field; the field is set only inside SetDbType.
            ConnectionTaskSetting ConnTo = new DataIntegratorCommon.Setting.ConnectionTaskSetting();

            // Both lookups must succeed before the layout is chosen; because of &&, a failed
            // source lookup skips the target lookup and SetDbType entirely.
            if (DataIntegratorCommon.Utils.DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, _TableMappingSetting.ConnectionIDFrom, ref ConnFrom) &&
			DataIntegratorCommon.Utils.DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, _TableMappingSetting.ConnectionIDTo, ref ConnTo))
			{
				SetDbType(ConnFrom, ConnTo);

			}

            // Cleared first, so btnReadFileDetail_Click takes the file-setting branch unless a web
            // source sets the tag below.
            this.btnReadFileDetail.Tag = string.Empty;
			bool isWebApi = DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseFileWebAPI(ConnFrom.DbType);
			// A file-type source whose storage is a web service is treated like a web API source;
			// the !isWebApi term keeps the two cases apart.
			bool isFileWeb = !isWebApi && ConnFrom.FileStorageConfig != null && ConnFrom.FileStorageConfig.FileStorageType == GardetraFileStorageType.WEBSERVICEAPI;

			// Web sources hide the single-file / file-list choice and move the label up to Top 60;
			// OData has no detail button, while other web sources get the tag that
			// btnReadFileDetail_Click compares against to open FrmWebRequestDetail.
			if (isWebApi || isFileWeb)
			{
				if (ConnFrom.DbType == DatabaseType.OData)
				{
					this.lblReadFileDetail.Text = "OData";
					this.btnReadFileDetail.Visible = false;

				}
				else
				{
					this.lblReadFileDetail.Text = "Web Service / API";
					this.btnReadFileDetail.Tag = GardetraFileStorageType.WEBSERVICEAPI.ToString();
				}
				this.lblReadFileDetail.Top = 60;
				this.gbReadFile.Visible = false;
			}

			// Does nothing unless the source is a file type; in that case ReadFileSettingFrom must
			// be non-null, because it is dereferenced.
			this.SetReadFileEnable(this._TableMappingSetting.ReadFileSettingFrom);

			// Both run after SetDbType so that ConnTo and the loaded update-mode radios are
			// already in place.
			this.SetUpdateMergeEnabled();
			this.SetDataUpdateVisible();
			
		}

		/// <summary>
		/// Places the file group boxes where the RDB boxes sit, so any source or target type
		/// appears at the same spot.
		/// </summary>
		private void InitializeComponentPosition()
		{
			// 位置・サイズを合わせる
			this.gbFromFile.Location = this.gbFromRdb.Location;
			this.gbToFile.Location = this.gbToRDB.Location;

		}
		
		/// <summary>
		/// Overrides the designer back colours of all six group boxes with the studio's from/to
		/// colours.
		/// </summary>
		private void InitializeComponentValues()
		{				
			DataIntegratorStudio.Common.StudioUtils.SetDefaultForm(this, true);
			DataIntegratorStudio.Common.StudioUtils.SetDefaultFormSize(this);
			
			this.gbFromRdb.BackColor = StudioConsts.BackColorFrom;
			this.gbFromFile.BackColor = StudioConsts.BackColorFrom;
			this.gbFromSaaS.BackColor = StudioConsts.BackColorFrom;

			this.gbToRDB.BackColor = StudioConsts.BackColorTo;
			this.gbToFile.BackColor = StudioConsts.BackColorTo;
			this.gbToSaaS.BackColor = StudioConsts.BackColorTo;
		}

		/// <summary>
		/// Source boxes go to (73, 3) to the right of the start; target boxes go below the
		/// have-data arrow, e.g. an arrow with Top 200 and Height 20 puts the target box at (73,
		/// 220).
		/// </summary>
		private void SetDbType(ConnectionTaskSetting connFrom, ConnectionTaskSetting connTo)
		{
			Point RightPosition = new Point(73, 3);
			Point BottomPosition = new Point(73, pbHaveDataDownArrow.Top + pbHaveDataDownArrow.Height);
		
			DatabaseType SourceType = connFrom.DbType;
			DatabaseType DestType = connTo.DbType;
			this.DbTypeFrom = SourceType;
			this.DbTypeTo = DestType;
			this.ConnTo = connTo;

			// The RDB right arrow is hidden first and shown again only for an RDB source.
			this.pbRdbRightArrow.Visible = false;
			if (DataIntegratorUtils.IsDatabaseTypeFile(SourceType))
			{
				this.SetGroupBoxVisible(this.gbFromFile, RightPosition);
			}
			else if (DataIntegratorUtils.IsDatabaseTypeRDB(SourceType))
			{
				this.SetGroupBoxVisible(this.gbFromRdb, RightPosition);
				this.pbRdbRightArrow.Visible = true;
			}
			else if (DataIntegratorUtils.IsDatabaseTypeSaaS(SourceType))
			{
				this.SetGroupBoxVisible(this.gbFromSaaS, RightPosition);
			}

			// A file target has no have-data branch, so the branch lines and arrow are hidden and
			// the vertical line is stretched to 160 pixels.
			if (DataIntegratorUtils.IsDatabaseTypeFile(DestType))
			{
				this.SetGroupBoxVisible(this.gbToFile, BottomPosition);
				this.lblHaveDataH1.Visible = false;
				this.lblHaveDataV1.Height = 160;
				this.lblHaveDataV2.Visible = false;
				this.pbHaveDataDownArrow.Visible = false;
			}
			else if (DataIntegratorUtils.IsDatabaseTypeRDB(DestType))
			{
				this.SetGroupBoxVisible(this.gbToRDB, BottomPosition);
			}
			else if (DataIntegratorUtils.IsDatabaseTypeSaaS(DestType))
			{
				
				this.SetGroupBoxVisible(this.gbToSaaS, BottomPosition);
				//FROMは物理DBの場合表示する
				if (DataIntegratorUtils.IsDatabaseTypeRDB(SourceType))
				{
					this.pnlSaaSUpdateSouceDbID.Visible = true;
				}else
				{
					this.pnlSaaSUpdateSouceDbID.Visible = false;
				}
			}
			
			// Called after DbTypeTo is set, because the Oracle private-staging test depends on the
			// target type.
			this.UpdateStagingRetentionControls();
		}

		/// <summary>
		/// Moving the box from its tab page onto the form and bringing it to front lifts it above
		/// tcstorageplace; the location is set after reparenting so it is in form coordinates.
		/// </summary>
		private void SetGroupBoxVisible(GroupBox gb, Point p)
		{
			gb.Parent = this;
			gb.Visible = true;
			gb.BringToFront();
			gb.Location = p;
		}

		#region Source Process
		/// <summary>
		/// Wired to both rbSourcePreYes and rbSourcePreNo, so it runs on either change but reads
		/// only the Yes state.
		/// </summary>
		private void rbSourcePreYes_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetProcessordEnableVisible(this.rbSourcePreYes, this.pnlSourcePre, this.btnSourcePreDetail, this.lblSourcePreDetail, this._TableMappingSetting.PreprocessorSourceSqlDetail);
		}

		private void rbSourcePostYes_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetProcessordEnableVisible(this.rbSourcePostYes, this.pnlSourcePost, this.btnSourcePostDetail, this.lblSourcePostDetail, this._TableMappingSetting.PostprocessorSourceSqlDetail);
		}
		#endregion

		#region Target Process
		private void rbTargetPreYes_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetProcessordEnableVisible(this.rbTargetPreYes, this.pnlTargetPre, this.btnTargetPreDetail, this.lblTargetPreDetail, this._TableMappingSetting.PreprocessorTargetSqlDetail);
		}

		private void rbTargetPostYes_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetProcessordEnableVisible(this.rbTargetPostYes, this.pnlTargetPost, this.btnTargetPostDetail, this.lblTargetPostDetail, this._TableMappingSetting.PostprocessorTargetSqlDetail);
		}
		#endregion

		#region Drop Staging Table Process
		/// <summary>
		/// Only recolours the drop-staging box; the choice itself is read in
		/// GetTableMappingSetting.
		/// </summary>
		private void rbDropStagingYes_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetProcessordEnableVisible(this.rbDropStagingYes, this.pnlDropStaging, null, this.lblDropStaging, string.Empty);

		}
		#endregion



		/// <summary>
		/// Treats any non-empty detail text as configured, e.g. "" gives false and any SQL text
		/// gives true.
		/// </summary>
		private void SetProcessordEnableVisible(RadioButton rbYes, Panel pnlProcess, Button btnDetail, Label lbl, string settingValue)
		{
			this.SetProcessordEnableVisible(rbYes, pnlProcess, btnDetail, lbl, string.IsNullOrEmpty(settingValue) == false);
		}

		/// <summary>
		/// Hides the detail button unless Yes is selected and shows the processing image once
		/// detail exists; under ja-JP the text is right-aligned next to the image, and other
		/// cultures keep whatever alignment the button already has.
		/// </summary>
		private void SetProcessordEnableVisible(RadioButton rbYes, Panel pnlProcess, Button btnDetail, Label lbl, bool haveSettingValue)
		{
			if (btnDetail != null)
			{
				btnDetail.Visible = rbYes.Checked;
				if (!(haveSettingValue))
				{
					btnDetail.Image = null;
					btnDetail.TextAlign = ContentAlignment.MiddleCenter;
				}
				else
				{
					btnDetail.Image = Properties.Resources.processing;
					if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ja-JP")
					{
						btnDetail.TextAlign = ContentAlignment.MiddleRight;
					}
				}
			}

			SetProcessBox(pnlProcess, lbl, rbYes.Checked);
		}

		/// <summary>
		/// Checked boxes become white with a blue label (30, 120, 200) and white text; unchecked
		/// boxes become light grey, the panel at 235 and the label at 230, with text at 96; both
		/// cases drop the designer background image.
		/// </summary>
		private void SetProcessBox(Panel pnlProcess, Label lbl, bool isChecked)
		{
			if (isChecked)
			{
				pnlProcess.BackColor = Color.White;
				pnlProcess.BackgroundImage = null;
				pnlProcess.BorderStyle = BorderStyle.None;
				lbl.BackColor = Color.FromArgb(30, 120, 200);
				lbl.ForeColor = System.Drawing.Color.White;
			}
			else
			{
				pnlProcess.BackgroundImage = null;
				pnlProcess.BorderStyle = System.Windows.Forms.BorderStyle.None;
				pnlProcess.BackColor = Color.FromArgb(224+11, 224+11, 224+11);
                lbl.BackColor = Color.FromArgb(224 + 6, 224 + 6, 224 + 6);
				lbl.ForeColor = Color.FromArgb(96, 96, 96);
			}
		}

		/// <summary>
		/// Locks the single/list choice to the stored type: with FilePattern the list radio is
		/// checked and enabled while single is unchecked and disabled, so the type can change only
		/// through the read-file detail dialog.
		/// </summary>
		private void SetReadFileEnable(ReadFileSetting r)
		{
			if (DataIntegratorUtils.IsDatabaseTypeFile(this.DbTypeFrom))
			{
				this.rbReadFileSingle.Checked = r.ReadFileListType == FileListType.SingleFile;
				this.rbReadFileSingle.Enabled = r.ReadFileListType == FileListType.SingleFile;
				this.rbReadFileFileList.Checked = r.ReadFileListType == FileListType.FilePattern;
				this.rbReadFileFileList.Enabled = r.ReadFileListType == FileListType.FilePattern;
			}
		}

		/// <summary>
		/// Uses the same image and alignment rule as SetProcessordEnableVisible, without touching
		/// visibility.
		/// </summary>
		private void SetStagingDetailButton(Button btnDetail, bool haveSettingValue)
		{
			if (!(haveSettingValue))
			{
				btnDetail.Image = null;
				btnDetail.TextAlign = ContentAlignment.MiddleCenter;

			}else
			{
				btnDetail.Image = Properties.Resources.processing;
				if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ja-JP")
				{
					btnDetail.TextAlign = ContentAlignment.MiddleRight;
				}
			}
		}

		/// <summary>
		/// Enables or disables all three update modes together, based on the target's database type
		/// and product name.
		/// </summary>
		private void SetUpdateMergeEnabled()
		{
			if (this.ConnTo == null)
			{
				return;
			}
			bool enable = StudioUtils.IsDataBaseAutoMergeAppendEnabled(this.ConnTo.DbType, this.ConnTo.DbProductName);
			this.rbDataUpdateAppend.Enabled = enable;
			this.rbDataUpdateMerge.Enabled = enable;
			this.rbDataUpdateCustom.Enabled = enable;
		}
		
		/// <summary>
		/// The detail button shows only for Custom or Merge; Custom gets the image once custom SQL
		/// exists, and Merge gets it only when the key strategy is ByColumns.
		/// </summary>
		private void SetDataUpdateVisible()
		{
			this.btnDataUpdate.Visible = this.rbDataUpdateCustom.Checked || this.rbDataUpdateMerge.Checked;
      
			if (this.rbDataUpdateCustom.Checked)
			{
				if (string.IsNullOrEmpty(this._TableMappingSetting.CustomDataUpdateSqlDetail))
				{
					this.btnDataUpdate.Image = null;
					this.btnDataUpdate.TextAlign = ContentAlignment.MiddleCenter;

				}
				else
				{
					this.btnDataUpdate.Image = Properties.Resources.processing;
					if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ja-JP")
					{
						this.btnDataUpdate.TextAlign = ContentAlignment.MiddleRight;
					}
				}
			}
			else if (this.rbDataUpdateMerge.Checked)
			{
				if (this._TableMappingSetting.MergeKeyStrategy == MergeKeyStrategy.ByColumns)
				{
					this.btnDataUpdate.Image = Properties.Resources.processing;
					if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ja-JP")
					{
						this.btnDataUpdate.TextAlign = ContentAlignment.MiddleRight;
					}
				}
				else
				{
					this.btnDataUpdate.Image = null;
					this.btnDataUpdate.TextAlign = ContentAlignment.MiddleCenter;
				}
			}
		}
		
		private void lblTaskName_Click(object sender, EventArgs e)
		{
		}

		private void label2_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Shared by all three update-mode radios, so the button refreshes whichever mode changes.
		/// </summary>
		private void rbDataUpdateMerge_CheckedChanged(object sender, EventArgs e)
		{
			this.SetDataUpdateVisible();
		}

		/// <summary>
		/// The dialog returns the old detail on cancel; the handler is rerun afterwards to refresh
		/// the button icon.
		/// </summary>
		private void btnSourcePreDetail_Click(object sender, EventArgs e)
		{
			this._TableMappingSetting.PreprocessorSourceSqlDetail = ShowProcessDetail(lblSourcePreDetail.Text, _TableMappingSetting.PreprocessorSourceSqlDetail, _TableMappingSetting, false);
			this.rbSourcePreYes_CheckedChanged(this.rbSourcePreYes, null);
		}

		private void btnSourcePostDetail_Click(object sender, EventArgs e)
		{
			this._TableMappingSetting.PostprocessorSourceSqlDetail = ShowProcessDetail(lblSourcePostDetail.Text, _TableMappingSetting.PostprocessorSourceSqlDetail, _TableMappingSetting, false);
			this.rbSourcePostYes_CheckedChanged(this.rbSourcePostYes, null);
		}

		private void btnTargetPreDetail_Click(object sender, EventArgs e)
		{
			this._TableMappingSetting.PreprocessorTargetSqlDetail = ShowProcessDetail(lblTargetPreDetail.Text, _TableMappingSetting.PreprocessorTargetSqlDetail, _TableMappingSetting, false);
			this.rbTargetPreYes_CheckedChanged(this.rbTargetPreYes, null);

		}

		/// <summary>
		/// Each branch passes the dialog a clone of GetTableMappingSetting(false), so the dialog
		/// sees the current radio choices while only the edited fields are copied back into the
		/// working copy. For Merge the key columns are deep-cloned when ByColumns is chosen and
		/// emptied otherwise.
		/// </summary>
		private void btnDataUpdate_Click(object sender, EventArgs e)
		{
			if (this.rbDataUpdateCustom.Checked)
			{
				TableMappingSetting tableMappingSetting = this.GetTableMappingSetting(false).Clone();
				this._TableMappingSetting.CustomDataUpdateSqlDetail = ShowProcessDetail(lblDataUpdate.Text, tableMappingSetting.CustomDataUpdateSqlDetail, tableMappingSetting, true);
				this.SetDataUpdateVisible();
			}
			else if (this.rbDataUpdateMerge.Checked)
			{
				TableMappingSetting tableMappingSetting = this.GetTableMappingSetting(false).Clone();
				if (StudioUtils.ShowMergeSetting(ref tableMappingSetting))
				{
					this._TableMappingSetting.MergeKeyStrategy = tableMappingSetting.MergeKeyStrategy;
					if (tableMappingSetting.MergeKeyStrategy == MergeKeyStrategy.ByColumns)
					{
						this._TableMappingSetting.MergeKeyColumns = tableMappingSetting.MergeKeyColumns.Select(column => column.Clone()).ToList();
					}
					else 
					{
						this._TableMappingSetting.MergeKeyColumns = new List<TableColumnInfo>();
					}
					this.SetDataUpdateVisible();
				}
			}
		}

		private void btnTargetPostDetail_Click(object sender, EventArgs e)
		{
			this._TableMappingSetting.PostprocessorTargetSqlDetail = ShowProcessDetail(lblTargetPostDetail.Text, _TableMappingSetting.PostprocessorTargetSqlDetail, _TableMappingSetting, false);
			this.rbTargetPostYes_CheckedChanged(this.rbTargetPostYes, null);
		}

		/// <summary>
		/// NvlStr turns the tag into a string for the comparison. The web branch stores the request
		/// and uses its endpoint as the source table name; the file branch uses the file mask and
		/// then re-locks the radios.
		/// </summary>
		private void btnReadFileDetail_Click(object sender, EventArgs e)
		{
			// Use web api
			if (DataIntegratorUtils.NvlStr(btnReadFileDetail.Tag) == GardetraFileStorageType.WEBSERVICEAPI.ToString())
			{
				var frmWebAPI = new FrmWebRequestDetail();
				frmWebAPI.SetWebRequestSetting(this._TableMappingSetting.Clone(), this.DbTypeFrom);
				if (frmWebAPI.ShowDialog() == DialogResult.OK)
				{
					this._TableMappingSetting.WebRequestSettingFrom = frmWebAPI.GetWebRequestSetting();
					this._TableMappingSetting.TableNameFrom = frmWebAPI.EndPoint;
				}
			}
			else 
			{
				// On cancel ShowReadFileDetail returns the existing setting, so the mask
				// reassignment leaves the name unchanged.
				this._TableMappingSetting.ReadFileSettingFrom = ShowReadFileDetail(this._TableMappingSetting);
				this._TableMappingSetting.TableNameFrom = this._TableMappingSetting.ReadFileSettingFrom.FileMask;
				this.SetReadFileEnable(_TableMappingSetting.ReadFileSettingFrom);
			}
		}

		/// <summary>
		/// Line breaks are removed from the step label before it is passed as the dialog's caption
		/// text; on cancel the incoming detail is returned unchanged, and the dialog is disposed by
		/// using.
		/// </summary>
		private string ShowProcessDetail(string lblText, string processorDetail, TableMappingSetting _tblMappingSetting, bool showCopySqlButton)
		{
			using (var frmProcessDetail = new FrmMappingDetailProcess())
			{
				frmProcessDetail.SetProcessDetail(DataIntegratorUtils.RemoveLineBreakFromString(lblText), processorDetail, _tblMappingSetting, showCopySqlButton);
				if (frmProcessDetail.ShowDialog() == DialogResult.OK)
				{
					return frmProcessDetail.GetDetail();
				}
				else
				{
					return processorDetail;
				}
			}
		}

		/// <summary>
		/// Returns the incoming setting unchanged when the dialog is not confirmed with OK.
		/// </summary>
		private ResultFileSetting ShowResultFileSetting(string lblText, ResultFileSetting fileSetting, TableMappingSetting tableMappingSetting)
		{
			var frmReadFileDetails = new FrmMappingDetailProcessSaaS();
			
			frmReadFileDetails.SetResultFileSetting(lblText, fileSetting, tableMappingSetting);

			if (frmReadFileDetails.ShowDialog() == DialogResult.OK)
			{
				return frmReadFileDetails.GetResultFileSetting();

			}
			else
			{
				return fileSetting;

			}
		}

		private SalesforceIdSyncSetting ShowSalesforceIdSyncSetting(string lblText, SalesforceIdSyncSetting fileSetting, TableMappingSetting tableMappingSetting)
		{
			var frmReadFileDetails = new FrmMappingDetailProcessSaaS();

			frmReadFileDetails.SetSalesforceIdSyncSetting(lblText, fileSetting, tableMappingSetting);

			if (frmReadFileDetails.ShowDialog() == DialogResult.OK)
			{
				return frmReadFileDetails.GetSalesforceIdSyncSetting();

			}
			else
			{
				return fileSetting;

			}
		}

		/// <summary>
		/// Like the other Show helpers, it returns the current read-file setting when the dialog is
		/// cancelled.
		/// </summary>
		private ReadFileSetting ShowReadFileDetail(TableMappingSetting tableMappingSetting)
		{
			var frmReadFileDetails = new FrmReadFileSetting();
			frmReadFileDetails.SetFileSettingDetail(tableMappingSetting);
			if (frmReadFileDetails.ShowDialog() == DialogResult.OK)
			{
				return frmReadFileDetails.GetReadFileSetting();

			}
			else
			{
				return tableMappingSetting.ReadFileSettingFrom;

			}
		}

		/// <summary>
		/// Stores the edited processor and reruns the radio handler so the icon reflects
		/// HaveProcessorOnSuccess.
		/// </summary>
		private void btnOnSuccess_Click(object sender, EventArgs e)
		{
			this._TableMappingSetting.ProcessorOnSuccess = ShowOnSuccessOnFailureDetail(lblOnSuccess.Text, _TableMappingSetting.ProcessorOnSuccess,DbTypeFrom);
			this.rbOnSuccessYes_CheckedChanged(this.rbOnSuccessYes, null);
		}

		private void btnOnFailure_Click(object sender, EventArgs e)
		{
			this._TableMappingSetting.ProcessorOnFailure = ShowOnSuccessOnFailureDetail(lblOnFailure.Text, _TableMappingSetting.ProcessorOnFailure, DbTypeFrom);
			this.rbOnFailureYes_CheckedChanged(this.rbOnFailureYes, null);
		}

		private void btnOnNoData_Click(object sender, EventArgs e)
		{
			this._TableMappingSetting.ProcessorOnNoData = ShowOnSuccessOnFailureDetail(lblOnNoData.Text, _TableMappingSetting.ProcessorOnNoData, DbTypeFrom);
			this.rbOnNoDataYes_CheckedChanged(this.rbOnNoDataYes, null);
		}

		/// <summary>
		/// A null processor is replaced by an empty one only for the dialog; a cancel returns the
		/// original argument, which may still be null.
		/// </summary>
		private TableMappingCustomProcessor ShowOnSuccessOnFailureDetail(string lblText, TableMappingCustomProcessor Processor, DatabaseType SourceType)
		{
			TableMappingCustomProcessor Up = Processor;
			if (Up == null)
			{
				Up = new TableMappingCustomProcessor();
			}

			FrmMappingDetailProcess frmProcessDetail = new FrmMappingDetailProcess();
			frmProcessDetail.SetOnSuccessOnFailureDetail(DataIntegratorUtils.RemoveLineBreakFromString(lblText), _TableMappingSetting, Up);
			DialogResult r = frmProcessDetail.ShowDialog();
			if (r == DialogResult.OK)
			{
				return frmProcessDetail.GetTableMappingCustomProcessor();
			}
			else
			{
				return Processor;
			}
		}

		/// <summary>
		/// The setter does a full reload and relayout, not a plain field assignment.
		/// </summary>
		public TableMappingSetting TableMapping
		{
			get
			{
				return this._TableMappingSetting;
			}
			set
			{
				this.LoadTableMappingSetting(value);
			}
		}

		/// <summary>
		/// The setting is cloned first because each Checked assignment below fires a CheckedChanged
		/// handler that reads _TableMappingSetting. Only the Yes buttons are assigned, so a false
		/// value leaves the group's currently checked button in place.
		/// </summary>
		private void LoadTableMappingSetting(TableMappingSetting tableMapping)
		{
			this._isInitializing = true;
			this._TableMappingSetting = tableMapping.Clone();

			if (tableMapping.ReadFileSettingFrom != null)
			{
				this.rbReadFileFileList.Checked = tableMapping.ReadFileSettingFrom.ReadFileListType == FileListType.FilePattern;
			}

			this.rbSourcePreYes.Checked = tableMapping.HavePreprocessorSource;
			this.rbSourcePostYes.Checked = tableMapping.HavePostprocessorSource;
			// Staging
			this.txtStagingTableName.Text = tableMapping.StagingTableName;
			this.rbTargetPreYes.Checked = tableMapping.HavePreprocessorTarget;
			this.rbTargetPostYes.Checked = tableMapping.HavePostprocessorTarget;

			// Exactly one of these becomes true for Merge, Append or Custom; any other mode leaves
			// the designer default, Merge, selected.
			this.rbDataUpdateMerge.Checked = tableMapping.UpdateMode == DataUpdateMode.Merge;
			this.rbDataUpdateAppend.Checked = tableMapping.UpdateMode == DataUpdateMode.Append;
			this.rbDataUpdateCustom.Checked = tableMapping.UpdateMode == DataUpdateMode.Custom;

			// The confirmation is suppressed here by _isInitializing.
			this.chkDeleteTargetData.Checked = tableMapping.DeleteTargetDataBeforeUpdate;

			this.rbDropStagingNo.Checked = tableMapping.KeepStagingTable;

			// Runs here with whatever DbTypeTo was before this load; SetDbType calls it again once
			// the connection types are read in InitializeComponentVisible.
			this.UpdateStagingRetentionControls();

			this.rbOnSuccessYes.Checked = tableMapping.HaveProcessorOnSuccess;
			this.rbOnFailureYes.Checked = tableMapping.HaveProcessorOnFailure;
			this.rbOnNoDataYes.Checked = tableMapping.HaveProcessorOnNoData;

			// Checking these fires handlers that write Enable back into the working copy's
			// Salesforce target.
			this.rbSaaSSaveresultFileYes.Checked = tableMapping.SaveSaaSResultFile ;
			this.rbSaaSUpdateSouceDbIDYes.Checked = tableMapping.IsSalesforceIdSyncEnabled ;

			if (tableMapping.SalesforceSource != null)
			{
				this.chkUseBulkApi.Checked = tableMapping.SalesforceSource.IsUseBulkAPI;
			}

			// Taken from the just-loaded controls, so an untouched form compares equal in
			// IsDataEdited.
			this.SavedTableMappingSetting = this.GetTableMappingSetting(false);

			this.InitializeComponentVisible();
			this._isInitializing = false;
		}

		/// <summary>
		/// With checkInput true, a validation failure returns null after a warning. Otherwise each
		/// yes/no step is merged from the radios; a step set to No also loses its detail, e.g.
		/// source preprocessing No with SQL text gives HavePreprocessorSource false and an empty
		/// PreprocessorSourceSqlDetail.
		/// </summary>
		public TableMappingSetting GetTableMappingSetting(bool checkInput)
		{
			if (checkInput)
			{
				if (this.CheckInput() == false)
				{
					return null;
				}
			}

			var ret = this._TableMappingSetting.Clone();

			// For file sources ReadFileSettingFrom must be non-null here.
			if (DataIntegratorUtils.IsDatabaseTypeFile(this.DbTypeFrom))
			{
				if (this.rbReadFileFileList.Checked)
				{
					ret.ReadFileSettingFrom.ReadFileListType = FileListType.FilePattern;
				}
				else
				{
					ret.ReadFileSettingFrom.ReadFileListType = FileListType.SingleFile;
				}
			}

			if (this.rbSourcePreYes.Checked)
			{
				ret.HavePreprocessorSource = true;
			}
			else
			{
				ret.HavePreprocessorSource = false;
				ret.PreprocessorSourceSqlDetail = string.Empty;
			}

			if (this.rbSourcePostYes.Checked)
			{
				ret.HavePostprocessorSource = true;
			}
			else
			{
				ret.HavePostprocessorSource = false;
				ret.PostprocessorSourceSqlDetail = string.Empty;
			}

			ret.StagingTableName = this.txtStagingTableName.Text;

			if (this.rbTargetPreYes.Checked)
			{
				ret.HavePreprocessorTarget = true;
			}
			else
			{
				ret.HavePreprocessorTarget = false;
				ret.PreprocessorTargetSqlDetail = string.Empty;
			}

			// Custom keeps its SQL while Append and Merge clear it; if no mode radio is checked,
			// the cloned mode is kept.
			if (this.rbDataUpdateCustom.Checked)
			{
				ret.UpdateMode = DataUpdateMode.Custom;
			}
			else if (this.rbDataUpdateAppend.Checked)
			{
				ret.UpdateMode = DataUpdateMode.Append;
				ret.CustomDataUpdateSqlDetail = string.Empty;
			}
			else if (this.rbDataUpdateMerge.Checked)
			{
				ret.UpdateMode = DataUpdateMode.Merge;
				ret.CustomDataUpdateSqlDetail = string.Empty;
			}

			ret.DeleteTargetDataBeforeUpdate = this.chkDeleteTargetData.Checked;

			if (this.rbTargetPostYes.Checked)
			{
				ret.HavePostprocessorTarget = true;
			}
			else
			{
				ret.HavePostprocessorTarget = false;
				ret.PostprocessorTargetSqlDetail = string.Empty;
			}

			// An Oracle private staging table is never kept, whatever the radios show.
			if (ret.IsOraclePrivateStagingTable(this.DbTypeTo))
			{
				ret.KeepStagingTable = false;
			}
			else if (this.rbDropStagingNo.Checked)
			{
				ret.KeepStagingTable = true;
			}
			else if (this.rbDropStagingYes.Checked)
			{
				ret.KeepStagingTable = false;
			}

			// Processors switched off are replaced by empty instances, not null.
			if (this.rbOnSuccessYes.Checked == false)
			{
				ret.ProcessorOnSuccess = new TableMappingCustomProcessor();
			}

			if (this.rbOnFailureYes.Checked == false)
			{
				ret.ProcessorOnFailure = new TableMappingCustomProcessor();
			}

			if (this.rbOnNoDataYes.Checked == false)
			{
				ret.ProcessorOnNoData = new TableMappingCustomProcessor();
			}

			// The bulk-API flag is written only when a Salesforce source exists.
			if (ret.SalesforceSource != null)
			{
				ret.SalesforceSource.IsUseBulkAPI= this.chkUseBulkApi.Checked;
			}


			return ret;


		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first failure, whose warning names that
		/// step's label; each rejects a step set to Yes that has no detail in the working copy.
		/// </summary>
		private bool CheckInput()
		{
			if (this.rbSourcePreYes.Checked && string.IsNullOrEmpty(this._TableMappingSetting.PreprocessorSourceSqlDetail))
			{
				StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgDetailNotInput, DataIntegratorUtils.RemoveLineBreakFromString(lblSourcePreDetail.Text)));
				return false;
			}

			if (this.rbSourcePostYes.Checked && string.IsNullOrEmpty(this._TableMappingSetting.PostprocessorSourceSqlDetail))
			{
				StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgDetailNotInput, DataIntegratorUtils.RemoveLineBreakFromString(lblSourcePostDetail.Text)));
				return false;
			}

			if (this.rbTargetPreYes.Checked && string.IsNullOrEmpty(this._TableMappingSetting.PreprocessorTargetSqlDetail))
			{
				StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgDetailNotInput, DataIntegratorUtils.RemoveLineBreakFromString(lblTargetPreDetail.Text)));
				return false;
			}

			if (this.rbTargetPostYes.Checked && string.IsNullOrEmpty(this._TableMappingSetting.PostprocessorTargetSqlDetail))
			{
				StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgDetailNotInput, DataIntegratorUtils.RemoveLineBreakFromString(lblTargetPostDetail.Text)));
				return false;
			}
			if (this.rbOnNoDataYes.Checked && this._TableMappingSetting.HaveProcessorOnNoData == false)
			{
				StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgDetailNotInput, DataIntegratorUtils.RemoveLineBreakFromString(lblOnNoData.Text)));
				return false;
			}

			if (this.rbOnSuccessYes.Checked && this._TableMappingSetting.HaveProcessorOnSuccess == false)
			{
				StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgDetailNotInput, DataIntegratorUtils.RemoveLineBreakFromString(lblOnSuccess.Text)));
				return false;
			}

			if (this.rbOnFailureYes.Checked && this._TableMappingSetting.HaveProcessorOnFailure == false)
			{
				StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgDetailNotInput, DataIntegratorUtils.RemoveLineBreakFromString(lblOnFailure.Text)));
				return false;
			}

			// != true also rejects a missing target or sync setting, which gives null.
			if (this.rbSaaSUpdateSouceDbIDYes.Checked && this._TableMappingSetting.SalesforceTarget?.SalesforceIdSync?.HaveDetail != true)
			{
				StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgDetailNotInput, DataIntegratorUtils.RemoveLineBreakFromString(lblSaaSUpdateSouceDbIDDetail.Text)));
				return false;
			}

			return true;
		}




		/// <summary>
		/// DialogResult is set before Close, and SaveData has refreshed the snapshot, so
		/// FormClosing finds no edits and does not prompt.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (this.SaveData() == false)
			{
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Validation runs against the working copy, and both the working copy and the snapshot are
		/// replaced only after it passes.
		/// </summary>
		private bool SaveData()
		{
			if (this.CheckInput() == false)
			{
				return false;
			}
			this._TableMappingSetting = this.GetTableMappingSetting(false);
			this.SavedTableMappingSetting = this._TableMappingSetting.Clone();

			return true;
		}

		/// <summary>
		/// Close raises FormClosing, which asks about unsaved edits.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		#region Onsuccess
		private void rbOnSuccessYes_CheckedChanged(object sender, EventArgs e)
		{
			this.SetProcessordEnableVisible(this.rbOnSuccessYes, this.pnlOnSuccess, this.btnOnSuccess, this.lblOnSuccess, this._TableMappingSetting.HaveProcessorOnSuccess);
		}
		#endregion

		#region Onfailure
		private void rbOnFailureYes_CheckedChanged(object sender, EventArgs e)
		{
			this.SetProcessordEnableVisible(this.rbOnFailureYes, this.pnlOnFailure, this.btnOnFailure, this.lblOnFailure, this._TableMappingSetting.HaveProcessorOnFailure);
		}
		#endregion

		#region OnNoData
		private void rbOnNoDataYes_CheckedChanged(object sender, EventArgs e)
		{
			this.SetProcessordEnableVisible(this.rbOnNoDataYes, this.pnlOnNoData, this.btnOnNoData, this.lblOnNoData, this._TableMappingSetting.HaveProcessorOnNoData);
		}
		#endregion

		private void rbFile_CheckedChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Edits are detected by comparing the ToString output of the merged current setting and
		/// the snapshot, so only fields that ToString includes count; both strings are also written
		/// to the console.
		/// </summary>
		private bool IsDataEdited()
		{
			Console.WriteLine(this.SavedTableMappingSetting.ToString());
			Console.WriteLine(this.GetTableMappingSetting(false).ToString());
			return GetTableMappingSetting(false).ToString() != SavedTableMappingSetting.ToString();
		}

		/// <summary>
		/// Cancel keeps the form open; Yes saves and closes with OK, or stays open if validation
		/// fails; No closes without changing DialogResult.
		/// </summary>
		private void FrmMappingDetail_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (IsDataEdited())
			{
				DialogResult dr = StudioUtils.ShowConfirmMsgYesNoCancel(Properties.Resources.MsgQuitWithoutSave);
				if (dr == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
				else if (dr == DialogResult.Yes)
				{
					if (this.SaveData())
					{
						this.DialogResult = DialogResult.OK;
					}
					else
					{
						e.Cancel = true;
					}
				}
			}
		}

		private void FrmMappingDetail_Load(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Builds the staging detail from five fields of the working copy and copies all five back
		/// on OK. The retention lock and button icon are then refreshed, because the
		/// temporary-table choice can make the staging table Oracle private.
		/// </summary>
		private void btnStagingDetail_Click(object sender, EventArgs e)
		{
			var stagingDetailForm = new FrmStagingDetail
			{
				ConnTo = this.ConnTo,
				StagingDetail = new TableMappingStagingDetail(
					this._TableMappingSetting.CreateStagingTableAsTempTable,
					this._TableMappingSetting.KeepStagingTableDataBeforeLoadingData,
					this._TableMappingSetting.HaveSqlExecutionProcessorBeforeLoadingData,
					this._TableMappingSetting.ProcessorSqlDetailBeforeLoadingData
				)
				{
					OracleTemporaryTableType = this._TableMappingSetting.OracleTemporaryTableType
				}
			};

			if (stagingDetailForm.ShowDialog() == DialogResult.OK)
			{
				var updatedStagingDetail = stagingDetailForm.StagingDetail;
				this._TableMappingSetting.CreateStagingTableAsTempTable = updatedStagingDetail.CreateStagingTableAsTempTable;
				this._TableMappingSetting.OracleTemporaryTableType = updatedStagingDetail.OracleTemporaryTableType;
				this._TableMappingSetting.KeepStagingTableDataBeforeLoadingData = updatedStagingDetail.KeepStagingTableDataBeforeLoadingData;
				this._TableMappingSetting.HaveSqlExecutionProcessorBeforeLoadingData = updatedStagingDetail.HaveSqlExecutionProcessorBeforeLoadingData;
				this._TableMappingSetting.ProcessorSqlDetailBeforeLoadingData = updatedStagingDetail.ProcessorSqlDetailBeforeLoadingData;
				this.UpdateStagingRetentionControls();

				this.SetStagingDetailButton(this.btnStagingDetail, this._TableMappingSetting.HaveStagingDetail);

				// For SQL Server the staging table name is rewritten from the current text and the
				// temp-table flag.
				if (this.DbTypeTo == DatabaseType.SQLServer)
				{
					this.txtStagingTableName.Text = DataIntegratorUtils.GetSqlserverTempTableName(
						this.txtStagingTableName.Text,
						updatedStagingDetail.CreateStagingTableAsTempTable
					);
				}
			}
		}



		/// <summary>
		/// For an Oracle private staging table, Yes (drop) is forced, KeepStagingTable is set to
		/// false in the working copy and the panel is disabled; otherwise the panel is enabled and
		/// the radios keep their state.
		/// </summary>
		private void UpdateStagingRetentionControls()
		{
			bool oraclePrivateSession = this._TableMappingSetting.IsOraclePrivateStagingTable(this.DbTypeTo);
			if (oraclePrivateSession)
			{
				this.rbDropStagingYes.Checked = true;
				this._TableMappingSetting.KeepStagingTable = false;
			}

			this.pnlDropStaging.Visible = true;
			this.pnlDropStaging.Enabled = !oraclePrivateSession;
		}

		private void chkHasInputMapping_CheckedChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The source-mapping dialog edits a clone; only InputMappingID and ParameterMappings are
		/// copied back on OK, and the dialog is disposed afterwards.
		/// </summary>
		private void btnBindValueSource_Click(object sender, EventArgs e)
		{
			var frmMapSource = new FrmMappingSource();



            frmMapSource.TableMapping = this._TableMappingSetting.Clone();

			DialogResult dr = frmMapSource.ShowDialog();
			if (dr == DialogResult.OK)
			{
				this._TableMappingSetting.InputMappingID = frmMapSource.TableMapping.InputMappingID;
				this._TableMappingSetting.ParameterMappings = frmMapSource.TableMapping.ParameterMappings;
			}
			frmMapSource.Dispose();
		}

		/// <summary>
		/// Writes Enable straight into the working copy, so SalesforceTarget and its
		/// ResultFileSaveSetting must exist when this fires.
		/// </summary>
		private void rbSaaSSaveresultFileYes_CheckedChanged(object sender, EventArgs e)
		{
			this._TableMappingSetting.SalesforceTarget.ResultFileSaveSetting.Enable = this.rbSaaSSaveresultFileYes.Checked;
			this.SetProcessordEnableVisible(this.rbSaaSSaveresultFileYes, this.pnlSaaSSaveResultFile, this.btnSaaSSaveresultFileDetail, this.lblSaaSSaveresultFileDetail,
				this._TableMappingSetting.SaveSaaSResultFile);
		}

		/// <summary>
		/// Wired to the No button, which also changes when Yes is picked, so it runs on either
		/// change; it writes the Yes state into SalesforceIdSync.Enable and recolours from Enable
		/// and HaveDetail.
		/// </summary>
		private void rbSaaSUpdateSouceDbIDNo_CheckedChanged(object sender, EventArgs e)
		{
			this._TableMappingSetting.SalesforceTarget.SalesforceIdSync.Enable = this.rbSaaSUpdateSouceDbIDYes.Checked;
			this.SetProcessordEnableVisible(this.rbSaaSUpdateSouceDbIDYes, this.pnlSaaSUpdateSouceDbID, this.btnSaaSUpdateSouceDbIDDetail, this.lblSaaSUpdateSouceDbIDDetail,
				this._TableMappingSetting.SalesforceTarget?.SalesforceIdSync?.Enable == true && this._TableMappingSetting.SalesforceTarget?.SalesforceIdSync?.HaveDetail == true);
		}

		/// <summary>
		/// Replaces the result-file setting with the dialog result, or with the same setting on
		/// cancel.
		/// </summary>
		private void btnSaaSSaveresultFileDetail_Click(object sender, EventArgs e)
		{
			this._TableMappingSetting.SalesforceTarget.ResultFileSaveSetting = ShowResultFileSetting(DataIntegratorUtils.RemoveLineBreakFromString(lblSaaSSaveresultFileDetail.Text),
																				this._TableMappingSetting.SalesforceTarget?.ResultFileSaveSetting, _TableMappingSetting);
		}

		/// <summary>
		/// After the dialog, the radio handler is rerun so the icon reflects the new HaveDetail.
		/// </summary>
		private void btnSaaSUpdateSouceDbIDDetail_Click(object sender, EventArgs e)
		{
			this._TableMappingSetting.SalesforceTarget.SalesforceIdSync = ShowSalesforceIdSyncSetting(DataIntegratorUtils.RemoveLineBreakFromString(lblSaaSUpdateSouceDbIDDetail.Text)
																					 , this._TableMappingSetting.SalesforceTarget.SalesforceIdSync, _TableMappingSetting);
			this.rbSaaSUpdateSouceDbIDNo_CheckedChanged(this.rbSaaSUpdateSouceDbIDYes, null);
		}

		private void chkUseBulkApi_CheckedChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Only a user check asks for confirmation; a refusal unchecks the box under
		/// _suppressCheckEvent, so the resulting event is ignored, and the finally block resets the
		/// flag even if the assignment throws.
		/// </summary>
		private void chkDeleteTargetData_CheckedChanged(object sender, EventArgs e)
		{
			if (_isInitializing || _suppressCheckEvent)
				return;

			if (chkDeleteTargetData.Checked)
			{
				bool confirmed = DataIntegratorStudio.Common.StudioUtils.ShowConfirmMsg(DataIntegratorStudio.Properties.Resources.MsgConfirmEnableDeleteTargetTableData);
				if (!confirmed)
				{
					_suppressCheckEvent = true;
					try { chkDeleteTargetData.Checked = false; }
					finally { _suppressCheckEvent = false; }
				}
			}
		}

		/// <summary>
		/// components holds designer-created non-control components; the controls themselves are
		/// released by base.Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Creates the controls, applies localized layout and text from resources, and wires every
		/// event handler used above, including shared handlers on some No and update-mode radios
		/// and the FormClosing handler.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMappingDetail));
			this.gbFromRdb = new System.Windows.Forms.GroupBox();
			this.pnlSourcePost = new System.Windows.Forms.Panel();
			this.btnSourcePostDetail = new System.Windows.Forms.Button();
			this.gbSourcePostDetail = new System.Windows.Forms.GroupBox();
			this.rbSourcePostYes = new System.Windows.Forms.RadioButton();
			this.rbSourcePostNo = new System.Windows.Forms.RadioButton();
			this.lblSourcePostDetail = new System.Windows.Forms.Label();
			this.pnlTask = new System.Windows.Forms.Panel();
			this.btnBindValueSource = new System.Windows.Forms.Button();
			this.lblTaskName = new System.Windows.Forms.Label();
			this.pnlSourcePre = new System.Windows.Forms.Panel();
			this.btnSourcePreDetail = new System.Windows.Forms.Button();
			this.lblSourcePreDetail = new System.Windows.Forms.Label();
			this.gbSourcePreDetail = new System.Windows.Forms.GroupBox();
			this.rbSourcePreYes = new System.Windows.Forms.RadioButton();
			this.rbSourcePreNo = new System.Windows.Forms.RadioButton();
			this.lblLineRdbSource = new System.Windows.Forms.Label();
			this.gbToRDB = new System.Windows.Forms.GroupBox();
			this.pbDown1 = new System.Windows.Forms.PictureBox();
			this.pnlDropStaging = new System.Windows.Forms.Panel();
			this.gbDropStaging = new System.Windows.Forms.GroupBox();
			this.rbDropStagingYes = new System.Windows.Forms.RadioButton();
			this.rbDropStagingNo = new System.Windows.Forms.RadioButton();
			this.lblDropStaging = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.chkDeleteTargetData = new System.Windows.Forms.CheckBox();
			this.pnlStaging = new System.Windows.Forms.Panel();
			this.btnStagingDetail = new System.Windows.Forms.Button();
			this.lblStagingTableName = new System.Windows.Forms.Label();
			this.txtStagingTableName = new System.Windows.Forms.TextBox();
			this.lblStaging = new System.Windows.Forms.Label();
			this.pnlTargetPost = new System.Windows.Forms.Panel();
			this.btnTargetPostDetail = new System.Windows.Forms.Button();
			this.gbTargetPostDetail = new System.Windows.Forms.GroupBox();
			this.rbTargetPostYes = new System.Windows.Forms.RadioButton();
			this.rbTargetPostNo = new System.Windows.Forms.RadioButton();
			this.lblTargetPostDetail = new System.Windows.Forms.Label();
			this.pnlTargetPre = new System.Windows.Forms.Panel();
			this.btnTargetPreDetail = new System.Windows.Forms.Button();
			this.gbTargetPreDetail = new System.Windows.Forms.GroupBox();
			this.rbTargetPreYes = new System.Windows.Forms.RadioButton();
			this.rbTargetPreNo = new System.Windows.Forms.RadioButton();
			this.lblTargetPreDetail = new System.Windows.Forms.Label();
			this.pnlDataUpdate = new System.Windows.Forms.Panel();
			this.lblDataUpdate = new System.Windows.Forms.Label();
			this.btnDataUpdate = new System.Windows.Forms.Button();
			this.gbDataUpdate = new System.Windows.Forms.GroupBox();
			this.rbDataUpdateCustom = new System.Windows.Forms.RadioButton();
			this.rbDataUpdateAppend = new System.Windows.Forms.RadioButton();
			this.rbDataUpdateMerge = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.panel7 = new System.Windows.Forms.Panel();
			this.pnlStart = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.pnlOnSuccess = new System.Windows.Forms.Panel();
			this.btnOnSuccess = new System.Windows.Forms.Button();
			this.gbOnSuccess = new System.Windows.Forms.GroupBox();
			this.rbOnSuccessYes = new System.Windows.Forms.RadioButton();
			this.rbonSuccessNo = new System.Windows.Forms.RadioButton();
			this.lblOnSuccess = new System.Windows.Forms.Label();
			this.pnlOnFailure = new System.Windows.Forms.Panel();
			this.btnOnFailure = new System.Windows.Forms.Button();
			this.gbOnFailure = new System.Windows.Forms.GroupBox();
			this.rbOnFailureYes = new System.Windows.Forms.RadioButton();
			this.rbOnFailureNo = new System.Windows.Forms.RadioButton();
			this.lblOnFailure = new System.Windows.Forms.Label();
			this.pictureBox11 = new System.Windows.Forms.PictureBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblHaveDataH1 = new System.Windows.Forms.Label();
			this.lblHaveDataV2 = new System.Windows.Forms.Label();
			this.lblNoData = new System.Windows.Forms.Label();
			this.lblHaveDate = new System.Windows.Forms.Label();
			this.gbFromFile = new System.Windows.Forms.GroupBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.pnlReadFile = new System.Windows.Forms.Panel();
			this.btnReadFileDetail = new System.Windows.Forms.Button();
			this.lblReadFileDetail = new System.Windows.Forms.Label();
			this.gbReadFile = new System.Windows.Forms.GroupBox();
			this.rbReadFileFileList = new System.Windows.Forms.RadioButton();
			this.rbReadFileSingle = new System.Windows.Forms.RadioButton();
			this.pnlRead = new System.Windows.Forms.Panel();
			this.lblRead = new System.Windows.Forms.Label();
			this.lblLineFile = new System.Windows.Forms.Label();
			this.gbToFile = new System.Windows.Forms.GroupBox();
			this.pictureBox6 = new System.Windows.Forms.PictureBox();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pnlFileTo = new System.Windows.Forms.Panel();
			this.lblFileTo = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.lblFileV1 = new System.Windows.Forms.Label();
			this.lblFileH1 = new System.Windows.Forms.Label();
			this.pnlOnNoData = new System.Windows.Forms.Panel();
			this.btnOnNoData = new System.Windows.Forms.Button();
			this.gbOnNodata = new System.Windows.Forms.GroupBox();
			this.rbOnNoDataYes = new System.Windows.Forms.RadioButton();
			this.rbOnNoDataNo = new System.Windows.Forms.RadioButton();
			this.lblOnNoData = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label18 = new System.Windows.Forms.Label();
			this.lblHaveDataV1 = new System.Windows.Forms.Label();
			this.lblNo = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.gbToSaaS = new System.Windows.Forms.GroupBox();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.pnlSaaSSaveResultFile = new System.Windows.Forms.Panel();
			this.btnSaaSSaveresultFileDetail = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbSaaSSaveresultFileYes = new System.Windows.Forms.RadioButton();
			this.rbSaaSSaveresultFileNo = new System.Windows.Forms.RadioButton();
			this.lblSaaSSaveresultFileDetail = new System.Windows.Forms.Label();
			this.pnlSaaSUpdateSouceDbID = new System.Windows.Forms.Panel();
			this.btnSaaSUpdateSouceDbIDDetail = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbSaaSUpdateSouceDbIDYes = new System.Windows.Forms.RadioButton();
			this.rbSaaSUpdateSouceDbIDNo = new System.Windows.Forms.RadioButton();
			this.lblSaaSUpdateSouceDbIDDetail = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.pnlSaaSDataUpdate = new System.Windows.Forms.Panel();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.rbUpsert = new System.Windows.Forms.RadioButton();
			this.lblSaaSDataUpdate = new System.Windows.Forms.Label();
			this.gbFromSaaS = new System.Windows.Forms.GroupBox();
			this.pictureBox8 = new System.Windows.Forms.PictureBox();
			this.pnlSaaSFrom = new System.Windows.Forms.Panel();
			this.chkUseBulkApi = new System.Windows.Forms.CheckBox();
			this.lblSaaSFrom = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.tcstorageplace = new System.Windows.Forms.TabControl();
			this.tabRDBFrom = new System.Windows.Forms.TabPage();
			this.tabFileFrom = new System.Windows.Forms.TabPage();
			this.tabSaaSFrom = new System.Windows.Forms.TabPage();
			this.tabRdbTo = new System.Windows.Forms.TabPage();
			this.tabFileTo = new System.Windows.Forms.TabPage();
			this.tabSaaSTo = new System.Windows.Forms.TabPage();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pbHaveDataDownArrow = new System.Windows.Forms.PictureBox();
			this.pictureBox7 = new System.Windows.Forms.PictureBox();
			this.pbRdbRightArrow = new System.Windows.Forms.PictureBox();
			this.gbFromRdb.SuspendLayout();
			this.pnlSourcePost.SuspendLayout();
			this.gbSourcePostDetail.SuspendLayout();
			this.pnlTask.SuspendLayout();
			this.pnlSourcePre.SuspendLayout();
			this.gbSourcePreDetail.SuspendLayout();
			this.gbToRDB.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbDown1)).BeginInit();
			this.pnlDropStaging.SuspendLayout();
			this.gbDropStaging.SuspendLayout();
			this.pnlStaging.SuspendLayout();
			this.pnlTargetPost.SuspendLayout();
			this.gbTargetPostDetail.SuspendLayout();
			this.pnlTargetPre.SuspendLayout();
			this.gbTargetPreDetail.SuspendLayout();
			this.pnlDataUpdate.SuspendLayout();
			this.gbDataUpdate.SuspendLayout();
			this.pnlOnSuccess.SuspendLayout();
			this.gbOnSuccess.SuspendLayout();
			this.pnlOnFailure.SuspendLayout();
			this.gbOnFailure.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.gbFromFile.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			this.pnlReadFile.SuspendLayout();
			this.gbReadFile.SuspendLayout();
			this.pnlRead.SuspendLayout();
			this.gbToFile.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.pnlFileTo.SuspendLayout();
			this.pnlOnNoData.SuspendLayout();
			this.gbOnNodata.SuspendLayout();
			this.gbToSaaS.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
			this.pnlSaaSSaveResultFile.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.pnlSaaSUpdateSouceDbID.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.pnlSaaSDataUpdate.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.gbFromSaaS.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
			this.pnlSaaSFrom.SuspendLayout();
			this.tcstorageplace.SuspendLayout();
			this.tabRDBFrom.SuspendLayout();
			this.tabFileFrom.SuspendLayout();
			this.tabSaaSFrom.SuspendLayout();
			this.tabRdbTo.SuspendLayout();
			this.tabFileTo.SuspendLayout();
			this.tabSaaSTo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbHaveDataDownArrow)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbRdbRightArrow)).BeginInit();
			this.SuspendLayout();
			// 
			// gbFromRdb
			// 
			this.gbFromRdb.BackColor = System.Drawing.Color.FromArgb(227, 237, 255);
			this.gbFromRdb.Controls.Add(this.pnlSourcePost);
			this.gbFromRdb.Controls.Add(this.pnlTask);
			this.gbFromRdb.Controls.Add(this.pnlSourcePre);
			this.gbFromRdb.Controls.Add(this.lblLineRdbSource);
			resources.ApplyResources(this.gbFromRdb, "gbFromRdb");
			this.gbFromRdb.Name = "gbFromRdb";
			this.gbFromRdb.TabStop = false;
			// 
			// pnlSourcePost
			// 
			this.pnlSourcePost.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flow;
			resources.ApplyResources(this.pnlSourcePost, "pnlSourcePost");
			this.pnlSourcePost.Controls.Add(this.btnSourcePostDetail);
			this.pnlSourcePost.Controls.Add(this.gbSourcePostDetail);
			this.pnlSourcePost.Controls.Add(this.lblSourcePostDetail);
			this.pnlSourcePost.Name = "pnlSourcePost";
			// 
			// btnSourcePostDetail
			// 
			this.btnSourcePostDetail.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			resources.ApplyResources(this.btnSourcePostDetail, "btnSourcePostDetail");
			this.btnSourcePostDetail.Name = "btnSourcePostDetail";
			this.btnSourcePostDetail.UseVisualStyleBackColor = true;
			this.btnSourcePostDetail.Click += new System.EventHandler(this.btnSourcePostDetail_Click);
			// 
			// gbSourcePostDetail
			// 
			this.gbSourcePostDetail.BackColor = System.Drawing.Color.Transparent;
			this.gbSourcePostDetail.Controls.Add(this.rbSourcePostYes);
			this.gbSourcePostDetail.Controls.Add(this.rbSourcePostNo);
			this.gbSourcePostDetail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.gbSourcePostDetail, "gbSourcePostDetail");
			this.gbSourcePostDetail.Name = "gbSourcePostDetail";
			this.gbSourcePostDetail.TabStop = false;
			// 
			// rbSourcePostYes
			// 
			resources.ApplyResources(this.rbSourcePostYes, "rbSourcePostYes");
			this.rbSourcePostYes.Name = "rbSourcePostYes";
			this.rbSourcePostYes.UseVisualStyleBackColor = true;
			this.rbSourcePostYes.CheckedChanged += new System.EventHandler(this.rbSourcePostYes_CheckedChanged);
			// 
			// rbSourcePostNo
			// 
			resources.ApplyResources(this.rbSourcePostNo, "rbSourcePostNo");
			this.rbSourcePostNo.Checked = true;
			this.rbSourcePostNo.Name = "rbSourcePostNo";
			this.rbSourcePostNo.TabStop = true;
			this.rbSourcePostNo.UseVisualStyleBackColor = true;
			// 
			// lblSourcePostDetail
			// 
			this.lblSourcePostDetail.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblSourcePostDetail, "lblSourcePostDetail");
			this.lblSourcePostDetail.Name = "lblSourcePostDetail";
			// 
			// pnlTask
			// 
			this.pnlTask.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlTask, "pnlTask");
			this.pnlTask.Controls.Add(this.btnBindValueSource);
			this.pnlTask.Controls.Add(this.lblTaskName);
			this.pnlTask.Name = "pnlTask";
			// 
			// btnBindValueSource
			// 
			resources.ApplyResources(this.btnBindValueSource, "btnBindValueSource");
			this.btnBindValueSource.Name = "btnBindValueSource";
			this.btnBindValueSource.Tag = "\t";
			this.btnBindValueSource.UseVisualStyleBackColor = true;
			this.btnBindValueSource.Click += new System.EventHandler(this.btnBindValueSource_Click);
			// 
			// lblTaskName
			// 
			this.lblTaskName.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblTaskName, "lblTaskName");
			this.lblTaskName.Name = "lblTaskName";
			this.lblTaskName.Click += new System.EventHandler(this.lblTaskName_Click);
			// 
			// pnlSourcePre
			// 
			this.pnlSourcePre.BackColor = System.Drawing.Color.Transparent;
			this.pnlSourcePre.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flow;
			resources.ApplyResources(this.pnlSourcePre, "pnlSourcePre");
			this.pnlSourcePre.Controls.Add(this.btnSourcePreDetail);
			this.pnlSourcePre.Controls.Add(this.lblSourcePreDetail);
			this.pnlSourcePre.Controls.Add(this.gbSourcePreDetail);
			this.pnlSourcePre.Name = "pnlSourcePre";
			// 
			// btnSourcePreDetail
			// 
			resources.ApplyResources(this.btnSourcePreDetail, "btnSourcePreDetail");
			this.btnSourcePreDetail.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			this.btnSourcePreDetail.Name = "btnSourcePreDetail";
			this.btnSourcePreDetail.UseVisualStyleBackColor = true;
			this.btnSourcePreDetail.Click += new System.EventHandler(this.btnSourcePreDetail_Click);
			// 
			// lblSourcePreDetail
			// 
			this.lblSourcePreDetail.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblSourcePreDetail, "lblSourcePreDetail");
			this.lblSourcePreDetail.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.lblSourcePreDetail.Name = "lblSourcePreDetail";
			// 
			// gbSourcePreDetail
			// 
			this.gbSourcePreDetail.BackColor = System.Drawing.Color.Transparent;
			this.gbSourcePreDetail.Controls.Add(this.rbSourcePreYes);
			this.gbSourcePreDetail.Controls.Add(this.rbSourcePreNo);
			this.gbSourcePreDetail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.gbSourcePreDetail, "gbSourcePreDetail");
			this.gbSourcePreDetail.Name = "gbSourcePreDetail";
			this.gbSourcePreDetail.TabStop = false;
			// 
			// rbSourcePreYes
			// 
			resources.ApplyResources(this.rbSourcePreYes, "rbSourcePreYes");
			this.rbSourcePreYes.Name = "rbSourcePreYes";
			this.rbSourcePreYes.UseVisualStyleBackColor = true;
			this.rbSourcePreYes.CheckedChanged += new System.EventHandler(this.rbSourcePreYes_CheckedChanged);
			// 
			// rbSourcePreNo
			// 
			resources.ApplyResources(this.rbSourcePreNo, "rbSourcePreNo");
			this.rbSourcePreNo.Checked = true;
			this.rbSourcePreNo.Name = "rbSourcePreNo";
			this.rbSourcePreNo.TabStop = true;
			this.rbSourcePreNo.UseVisualStyleBackColor = true;
			this.rbSourcePreNo.CheckedChanged += new System.EventHandler(this.rbSourcePreYes_CheckedChanged);
			// 
			// lblLineRdbSource
			// 
			this.lblLineRdbSource.BackColor = System.Drawing.Color.DarkGray;
			this.lblLineRdbSource.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblLineRdbSource.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.lblLineRdbSource, "lblLineRdbSource");
			this.lblLineRdbSource.Name = "lblLineRdbSource";
			// 
			// gbToRDB
			// 
			this.gbToRDB.BackColor = System.Drawing.Color.FromArgb(232, 255, 255);
			this.gbToRDB.Controls.Add(this.pbDown1);
			this.gbToRDB.Controls.Add(this.pnlDropStaging);
			this.gbToRDB.Controls.Add(this.label4);
			this.gbToRDB.Controls.Add(this.chkDeleteTargetData);
			this.gbToRDB.Controls.Add(this.pnlStaging);
			this.gbToRDB.Controls.Add(this.pnlTargetPost);
			this.gbToRDB.Controls.Add(this.pnlTargetPre);
			this.gbToRDB.Controls.Add(this.pnlDataUpdate);
			this.gbToRDB.Controls.Add(this.label3);
			resources.ApplyResources(this.gbToRDB, "gbToRDB");
			this.gbToRDB.Name = "gbToRDB";
			this.gbToRDB.TabStop = false;
			// 
			// pbDown1
			// 
			this.pbDown1.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.trianglerdown;
			resources.ApplyResources(this.pbDown1, "pbDown1");
			this.pbDown1.Name = "pbDown1";
			this.pbDown1.TabStop = false;
			// 
			// pnlDropStaging
			// 
			this.pnlDropStaging.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlDropStaging, "pnlDropStaging");
			this.pnlDropStaging.Controls.Add(this.gbDropStaging);
			this.pnlDropStaging.Controls.Add(this.lblDropStaging);
			this.pnlDropStaging.Name = "pnlDropStaging";
			// 
			// gbDropStaging
			// 
			this.gbDropStaging.BackColor = System.Drawing.Color.Transparent;
			this.gbDropStaging.Controls.Add(this.rbDropStagingYes);
			this.gbDropStaging.Controls.Add(this.rbDropStagingNo);
			this.gbDropStaging.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.gbDropStaging, "gbDropStaging");
			this.gbDropStaging.Name = "gbDropStaging";
			this.gbDropStaging.TabStop = false;
			// 
			// rbDropStagingYes
			// 
			resources.ApplyResources(this.rbDropStagingYes, "rbDropStagingYes");
			this.rbDropStagingYes.Checked = true;
			this.rbDropStagingYes.Name = "rbDropStagingYes";
			this.rbDropStagingYes.TabStop = true;
			this.rbDropStagingYes.UseVisualStyleBackColor = true;
			this.rbDropStagingYes.CheckedChanged += new System.EventHandler(this.rbDropStagingYes_CheckedChanged);
			// 
			// rbDropStagingNo
			// 
			resources.ApplyResources(this.rbDropStagingNo, "rbDropStagingNo");
			this.rbDropStagingNo.Name = "rbDropStagingNo";
			this.rbDropStagingNo.UseVisualStyleBackColor = true;
			// 
			// lblDropStaging
			// 
			this.lblDropStaging.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblDropStaging, "lblDropStaging");
			this.lblDropStaging.Name = "lblDropStaging";
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// chkDeleteTargetData
			// 
			resources.ApplyResources(this.chkDeleteTargetData, "chkDeleteTargetData");
			this.chkDeleteTargetData.Name = "chkDeleteTargetData";
			this.chkDeleteTargetData.UseVisualStyleBackColor = true;
			this.chkDeleteTargetData.CheckedChanged += new System.EventHandler(this.chkDeleteTargetData_CheckedChanged);
			// 
			// pnlStaging
			// 
			this.pnlStaging.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlStaging, "pnlStaging");
			this.pnlStaging.Controls.Add(this.btnStagingDetail);
			this.pnlStaging.Controls.Add(this.lblStagingTableName);
			this.pnlStaging.Controls.Add(this.txtStagingTableName);
			this.pnlStaging.Controls.Add(this.lblStaging);
			this.pnlStaging.Name = "pnlStaging";
			// 
			// btnStagingDetail
			// 
			this.btnStagingDetail.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			resources.ApplyResources(this.btnStagingDetail, "btnStagingDetail");
			this.btnStagingDetail.Name = "btnStagingDetail";
			this.btnStagingDetail.UseVisualStyleBackColor = true;
			this.btnStagingDetail.Click += new System.EventHandler(this.btnStagingDetail_Click);
			// 
			// lblStagingTableName
			// 
			this.lblStagingTableName.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblStagingTableName, "lblStagingTableName");
			this.lblStagingTableName.Name = "lblStagingTableName";
			// 
			// txtStagingTableName
			// 
			resources.ApplyResources(this.txtStagingTableName, "txtStagingTableName");
			this.txtStagingTableName.Name = "txtStagingTableName";
			// 
			// lblStaging
			// 
			this.lblStaging.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblStaging, "lblStaging");
			this.lblStaging.Name = "lblStaging";
			// 
			// pnlTargetPost
			// 
			this.pnlTargetPost.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlTargetPost, "pnlTargetPost");
			this.pnlTargetPost.Controls.Add(this.btnTargetPostDetail);
			this.pnlTargetPost.Controls.Add(this.gbTargetPostDetail);
			this.pnlTargetPost.Controls.Add(this.lblTargetPostDetail);
			this.pnlTargetPost.Name = "pnlTargetPost";
			// 
			// btnTargetPostDetail
			// 
			this.btnTargetPostDetail.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			resources.ApplyResources(this.btnTargetPostDetail, "btnTargetPostDetail");
			this.btnTargetPostDetail.Name = "btnTargetPostDetail";
			this.btnTargetPostDetail.UseVisualStyleBackColor = true;
			this.btnTargetPostDetail.Click += new System.EventHandler(this.btnTargetPostDetail_Click);
			// 
			// gbTargetPostDetail
			// 
			this.gbTargetPostDetail.BackColor = System.Drawing.Color.Transparent;
			this.gbTargetPostDetail.Controls.Add(this.rbTargetPostYes);
			this.gbTargetPostDetail.Controls.Add(this.rbTargetPostNo);
			this.gbTargetPostDetail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.gbTargetPostDetail, "gbTargetPostDetail");
			this.gbTargetPostDetail.Name = "gbTargetPostDetail";
			this.gbTargetPostDetail.TabStop = false;
			// 
			// rbTargetPostYes
			// 
			resources.ApplyResources(this.rbTargetPostYes, "rbTargetPostYes");
			this.rbTargetPostYes.Name = "rbTargetPostYes";
			this.rbTargetPostYes.UseVisualStyleBackColor = true;
			this.rbTargetPostYes.CheckedChanged += new System.EventHandler(this.rbTargetPostYes_CheckedChanged);
			// 
			// rbTargetPostNo
			// 
			resources.ApplyResources(this.rbTargetPostNo, "rbTargetPostNo");
			this.rbTargetPostNo.Checked = true;
			this.rbTargetPostNo.Name = "rbTargetPostNo";
			this.rbTargetPostNo.TabStop = true;
			this.rbTargetPostNo.UseVisualStyleBackColor = true;
			// 
			// lblTargetPostDetail
			// 
			this.lblTargetPostDetail.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblTargetPostDetail, "lblTargetPostDetail");
			this.lblTargetPostDetail.Name = "lblTargetPostDetail";
			// 
			// pnlTargetPre
			// 
			this.pnlTargetPre.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlTargetPre, "pnlTargetPre");
			this.pnlTargetPre.Controls.Add(this.btnTargetPreDetail);
			this.pnlTargetPre.Controls.Add(this.gbTargetPreDetail);
			this.pnlTargetPre.Controls.Add(this.lblTargetPreDetail);
			this.pnlTargetPre.Name = "pnlTargetPre";
			// 
			// btnTargetPreDetail
			// 
			this.btnTargetPreDetail.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			resources.ApplyResources(this.btnTargetPreDetail, "btnTargetPreDetail");
			this.btnTargetPreDetail.Name = "btnTargetPreDetail";
			this.btnTargetPreDetail.UseVisualStyleBackColor = true;
			this.btnTargetPreDetail.Click += new System.EventHandler(this.btnTargetPreDetail_Click);
			// 
			// gbTargetPreDetail
			// 
			this.gbTargetPreDetail.BackColor = System.Drawing.Color.Transparent;
			this.gbTargetPreDetail.Controls.Add(this.rbTargetPreYes);
			this.gbTargetPreDetail.Controls.Add(this.rbTargetPreNo);
			this.gbTargetPreDetail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.gbTargetPreDetail, "gbTargetPreDetail");
			this.gbTargetPreDetail.Name = "gbTargetPreDetail";
			this.gbTargetPreDetail.TabStop = false;
			// 
			// rbTargetPreYes
			// 
			resources.ApplyResources(this.rbTargetPreYes, "rbTargetPreYes");
			this.rbTargetPreYes.Name = "rbTargetPreYes";
			this.rbTargetPreYes.UseVisualStyleBackColor = true;
			this.rbTargetPreYes.CheckedChanged += new System.EventHandler(this.rbTargetPreYes_CheckedChanged);
			// 
			// rbTargetPreNo
			// 
			resources.ApplyResources(this.rbTargetPreNo, "rbTargetPreNo");
			this.rbTargetPreNo.Checked = true;
			this.rbTargetPreNo.Name = "rbTargetPreNo";
			this.rbTargetPreNo.TabStop = true;
			this.rbTargetPreNo.UseVisualStyleBackColor = true;
			// 
			// lblTargetPreDetail
			// 
			this.lblTargetPreDetail.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblTargetPreDetail, "lblTargetPreDetail");
			this.lblTargetPreDetail.Name = "lblTargetPreDetail";
			this.lblTargetPreDetail.Click += new System.EventHandler(this.label2_Click);
			// 
			// pnlDataUpdate
			// 
			this.pnlDataUpdate.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlDataUpdate, "pnlDataUpdate");
			this.pnlDataUpdate.Controls.Add(this.lblDataUpdate);
			this.pnlDataUpdate.Controls.Add(this.btnDataUpdate);
			this.pnlDataUpdate.Controls.Add(this.gbDataUpdate);
			this.pnlDataUpdate.Name = "pnlDataUpdate";
			// 
			// lblDataUpdate
			// 
			this.lblDataUpdate.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblDataUpdate, "lblDataUpdate");
			this.lblDataUpdate.Name = "lblDataUpdate";
			// 
			// btnDataUpdate
			// 
			this.btnDataUpdate.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			resources.ApplyResources(this.btnDataUpdate, "btnDataUpdate");
			this.btnDataUpdate.Name = "btnDataUpdate";
			this.btnDataUpdate.UseVisualStyleBackColor = true;
			this.btnDataUpdate.Click += new System.EventHandler(this.btnDataUpdate_Click);
			// 
			// gbDataUpdate
			// 
			this.gbDataUpdate.BackColor = System.Drawing.Color.Transparent;
			this.gbDataUpdate.Controls.Add(this.rbDataUpdateCustom);
			this.gbDataUpdate.Controls.Add(this.rbDataUpdateAppend);
			this.gbDataUpdate.Controls.Add(this.rbDataUpdateMerge);
			this.gbDataUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.gbDataUpdate, "gbDataUpdate");
			this.gbDataUpdate.Name = "gbDataUpdate";
			this.gbDataUpdate.TabStop = false;
			// 
			// rbDataUpdateCustom
			// 
			resources.ApplyResources(this.rbDataUpdateCustom, "rbDataUpdateCustom");
			this.rbDataUpdateCustom.Name = "rbDataUpdateCustom";
			this.rbDataUpdateCustom.UseVisualStyleBackColor = true;
			this.rbDataUpdateCustom.CheckedChanged += new System.EventHandler(this.rbDataUpdateMerge_CheckedChanged);
			// 
			// rbDataUpdateAppend
			// 
			resources.ApplyResources(this.rbDataUpdateAppend, "rbDataUpdateAppend");
			this.rbDataUpdateAppend.Name = "rbDataUpdateAppend";
			this.rbDataUpdateAppend.UseVisualStyleBackColor = true;
			this.rbDataUpdateAppend.CheckedChanged += new System.EventHandler(this.rbDataUpdateMerge_CheckedChanged);
			// 
			// rbDataUpdateMerge
			// 
			resources.ApplyResources(this.rbDataUpdateMerge, "rbDataUpdateMerge");
			this.rbDataUpdateMerge.Checked = true;
			this.rbDataUpdateMerge.Name = "rbDataUpdateMerge";
			this.rbDataUpdateMerge.TabStop = true;
			this.rbDataUpdateMerge.UseVisualStyleBackColor = true;
			this.rbDataUpdateMerge.CheckedChanged += new System.EventHandler(this.rbDataUpdateMerge_CheckedChanged);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.DarkGray;
			this.label3.Cursor = System.Windows.Forms.Cursors.Default;
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// panel7
			// 
			this.panel7.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowstop;
			resources.ApplyResources(this.panel7, "panel7");
			this.panel7.Name = "panel7";
			// 
			// pnlStart
			// 
			this.pnlStart.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowstart;
			resources.ApplyResources(this.pnlStart, "pnlStart");
			this.pnlStart.Name = "pnlStart";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// pnlOnSuccess
			// 
			this.pnlOnSuccess.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			resources.ApplyResources(this.pnlOnSuccess, "pnlOnSuccess");
			this.pnlOnSuccess.Controls.Add(this.btnOnSuccess);
			this.pnlOnSuccess.Controls.Add(this.gbOnSuccess);
			this.pnlOnSuccess.Controls.Add(this.lblOnSuccess);
			this.pnlOnSuccess.Name = "pnlOnSuccess";
			// 
			// btnOnSuccess
			// 
			this.btnOnSuccess.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			resources.ApplyResources(this.btnOnSuccess, "btnOnSuccess");
			this.btnOnSuccess.Name = "btnOnSuccess";
			this.btnOnSuccess.UseVisualStyleBackColor = true;
			this.btnOnSuccess.Click += new System.EventHandler(this.btnOnSuccess_Click);
			// 
			// gbOnSuccess
			// 
			this.gbOnSuccess.BackColor = System.Drawing.Color.Transparent;
			this.gbOnSuccess.Controls.Add(this.rbOnSuccessYes);
			this.gbOnSuccess.Controls.Add(this.rbonSuccessNo);
			this.gbOnSuccess.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.gbOnSuccess, "gbOnSuccess");
			this.gbOnSuccess.Name = "gbOnSuccess";
			this.gbOnSuccess.TabStop = false;
			// 
			// rbOnSuccessYes
			// 
			resources.ApplyResources(this.rbOnSuccessYes, "rbOnSuccessYes");
			this.rbOnSuccessYes.Name = "rbOnSuccessYes";
			this.rbOnSuccessYes.UseVisualStyleBackColor = true;
			this.rbOnSuccessYes.CheckedChanged += new System.EventHandler(this.rbOnSuccessYes_CheckedChanged);
			// 
			// rbonSuccessNo
			// 
			resources.ApplyResources(this.rbonSuccessNo, "rbonSuccessNo");
			this.rbonSuccessNo.Checked = true;
			this.rbonSuccessNo.Name = "rbonSuccessNo";
			this.rbonSuccessNo.TabStop = true;
			this.rbonSuccessNo.UseVisualStyleBackColor = true;
			// 
			// lblOnSuccess
			// 
			this.lblOnSuccess.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblOnSuccess, "lblOnSuccess");
			this.lblOnSuccess.Name = "lblOnSuccess";
			// 
			// pnlOnFailure
			// 
			this.pnlOnFailure.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlOnFailure, "pnlOnFailure");
			this.pnlOnFailure.Controls.Add(this.btnOnFailure);
			this.pnlOnFailure.Controls.Add(this.gbOnFailure);
			this.pnlOnFailure.Controls.Add(this.lblOnFailure);
			this.pnlOnFailure.Name = "pnlOnFailure";
			// 
			// btnOnFailure
			// 
			this.btnOnFailure.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			resources.ApplyResources(this.btnOnFailure, "btnOnFailure");
			this.btnOnFailure.Name = "btnOnFailure";
			this.btnOnFailure.UseVisualStyleBackColor = true;
			this.btnOnFailure.Click += new System.EventHandler(this.btnOnFailure_Click);
			// 
			// gbOnFailure
			// 
			this.gbOnFailure.BackColor = System.Drawing.Color.Transparent;
			this.gbOnFailure.Controls.Add(this.rbOnFailureYes);
			this.gbOnFailure.Controls.Add(this.rbOnFailureNo);
			this.gbOnFailure.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.gbOnFailure, "gbOnFailure");
			this.gbOnFailure.Name = "gbOnFailure";
			this.gbOnFailure.TabStop = false;
			// 
			// rbOnFailureYes
			// 
			resources.ApplyResources(this.rbOnFailureYes, "rbOnFailureYes");
			this.rbOnFailureYes.Name = "rbOnFailureYes";
			this.rbOnFailureYes.UseVisualStyleBackColor = true;
			this.rbOnFailureYes.CheckedChanged += new System.EventHandler(this.rbOnFailureYes_CheckedChanged);
			// 
			// rbOnFailureNo
			// 
			resources.ApplyResources(this.rbOnFailureNo, "rbOnFailureNo");
			this.rbOnFailureNo.Checked = true;
			this.rbOnFailureNo.Name = "rbOnFailureNo";
			this.rbOnFailureNo.TabStop = true;
			this.rbOnFailureNo.UseVisualStyleBackColor = true;
			// 
			// lblOnFailure
			// 
			this.lblOnFailure.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblOnFailure, "lblOnFailure");
			this.lblOnFailure.Name = "lblOnFailure";
			// 
			// pictureBox11
			// 
			this.pictureBox11.Image = global::DataIntegratorStudio.Properties.Resources.flowjudge;
			resources.ApplyResources(this.pictureBox11, "pictureBox11");
			this.pictureBox11.Name = "pictureBox11";
			this.pictureBox11.TabStop = false;
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.Color.DarkGray;
			this.label6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// label10
			// 
			this.label10.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label11
			// 
			this.label11.BackColor = System.Drawing.Color.DarkGray;
			this.label11.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::DataIntegratorStudio.Properties.Resources.flowjudge;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// lblHaveDataH1
			// 
			this.lblHaveDataH1.BackColor = System.Drawing.Color.DarkGray;
			this.lblHaveDataH1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.lblHaveDataH1, "lblHaveDataH1");
			this.lblHaveDataH1.Name = "lblHaveDataH1";
			// 
			// lblHaveDataV2
			// 
			this.lblHaveDataV2.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.lblHaveDataV2, "lblHaveDataV2");
			this.lblHaveDataV2.Name = "lblHaveDataV2";
			// 
			// lblNoData
			// 
			resources.ApplyResources(this.lblNoData, "lblNoData");
			this.lblNoData.BackColor = System.Drawing.Color.Transparent;
			this.lblNoData.Name = "lblNoData";
			// 
			// lblHaveDate
			// 
			this.lblHaveDate.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblHaveDate, "lblHaveDate");
			this.lblHaveDate.Name = "lblHaveDate";
			// 
			// gbFromFile
			// 
			this.gbFromFile.BackColor = System.Drawing.Color.FromArgb(227, 237, 255);
			this.gbFromFile.Controls.Add(this.pictureBox4);
			this.gbFromFile.Controls.Add(this.pnlReadFile);
			this.gbFromFile.Controls.Add(this.pnlRead);
			this.gbFromFile.Controls.Add(this.lblLineFile);
			this.gbFromFile.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.gbFromFile, "gbFromFile");
			this.gbFromFile.Name = "gbFromFile";
			this.gbFromFile.TabStop = false;
			// 
			// pictureBox4
			// 
			this.pictureBox4.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.triangleright;
			resources.ApplyResources(this.pictureBox4, "pictureBox4");
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.TabStop = false;
			// 
			// pnlReadFile
			// 
			this.pnlReadFile.BackColor = System.Drawing.Color.Transparent;
			this.pnlReadFile.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlReadFile, "pnlReadFile");
			this.pnlReadFile.Controls.Add(this.btnReadFileDetail);
			this.pnlReadFile.Controls.Add(this.lblReadFileDetail);
			this.pnlReadFile.Controls.Add(this.gbReadFile);
			this.pnlReadFile.Name = "pnlReadFile";
			// 
			// btnReadFileDetail
			// 
			resources.ApplyResources(this.btnReadFileDetail, "btnReadFileDetail");
			this.btnReadFileDetail.Name = "btnReadFileDetail";
			this.btnReadFileDetail.UseVisualStyleBackColor = true;
			this.btnReadFileDetail.Click += new System.EventHandler(this.btnReadFileDetail_Click);
			// 
			// lblReadFileDetail
			// 
			this.lblReadFileDetail.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblReadFileDetail, "lblReadFileDetail");
			this.lblReadFileDetail.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.lblReadFileDetail.Name = "lblReadFileDetail";
			// 
			// gbReadFile
			// 
			this.gbReadFile.BackColor = System.Drawing.Color.Transparent;
			this.gbReadFile.Controls.Add(this.rbReadFileFileList);
			this.gbReadFile.Controls.Add(this.rbReadFileSingle);
			this.gbReadFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.gbReadFile, "gbReadFile");
			this.gbReadFile.Name = "gbReadFile";
			this.gbReadFile.TabStop = false;
			// 
			// rbReadFileFileList
			// 
			resources.ApplyResources(this.rbReadFileFileList, "rbReadFileFileList");
			this.rbReadFileFileList.Name = "rbReadFileFileList";
			this.rbReadFileFileList.UseVisualStyleBackColor = true;
			// 
			// rbReadFileSingle
			// 
			resources.ApplyResources(this.rbReadFileSingle, "rbReadFileSingle");
			this.rbReadFileSingle.Checked = true;
			this.rbReadFileSingle.Name = "rbReadFileSingle";
			this.rbReadFileSingle.TabStop = true;
			this.rbReadFileSingle.UseVisualStyleBackColor = true;
			this.rbReadFileSingle.CheckedChanged += new System.EventHandler(this.rbFile_CheckedChanged);
			// 
			// pnlRead
			// 
			this.pnlRead.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlRead, "pnlRead");
			this.pnlRead.Controls.Add(this.lblRead);
			this.pnlRead.Cursor = System.Windows.Forms.Cursors.Default;
			this.pnlRead.Name = "pnlRead";
			// 
			// lblRead
			// 
			this.lblRead.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblRead, "lblRead");
			this.lblRead.Name = "lblRead";
			// 
			// lblLineFile
			// 
			this.lblLineFile.BackColor = System.Drawing.Color.DarkGray;
			this.lblLineFile.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblLineFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.lblLineFile, "lblLineFile");
			this.lblLineFile.Name = "lblLineFile";
			// 
			// gbToFile
			// 
			this.gbToFile.BackColor = System.Drawing.Color.FromArgb(232, 255, 255);
			this.gbToFile.Controls.Add(this.pictureBox6);
			this.gbToFile.Controls.Add(this.pictureBox3);
			this.gbToFile.Controls.Add(this.pnlFileTo);
			this.gbToFile.Controls.Add(this.label5);
			this.gbToFile.Controls.Add(this.lblFileV1);
			this.gbToFile.Controls.Add(this.lblFileH1);
			resources.ApplyResources(this.gbToFile, "gbToFile");
			this.gbToFile.Name = "gbToFile";
			this.gbToFile.TabStop = false;
			// 
			// pictureBox6
			// 
			this.pictureBox6.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.triangleright;
			resources.ApplyResources(this.pictureBox6, "pictureBox6");
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.TabStop = false;
			// 
			// pictureBox3
			// 
			this.pictureBox3.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.trianglerdown;
			resources.ApplyResources(this.pictureBox3, "pictureBox3");
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.TabStop = false;
			// 
			// pnlFileTo
			// 
			this.pnlFileTo.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlFileTo, "pnlFileTo");
			this.pnlFileTo.Controls.Add(this.lblFileTo);
			this.pnlFileTo.Name = "pnlFileTo";
			// 
			// lblFileTo
			// 
			this.lblFileTo.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblFileTo, "lblFileTo");
			this.lblFileTo.Name = "lblFileTo";
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// lblFileV1
			// 
			this.lblFileV1.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.lblFileV1, "lblFileV1");
			this.lblFileV1.Name = "lblFileV1";
			// 
			// lblFileH1
			// 
			this.lblFileH1.BackColor = System.Drawing.Color.DarkGray;
			this.lblFileH1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.lblFileH1, "lblFileH1");
			this.lblFileH1.Name = "lblFileH1";
			// 
			// pnlOnNoData
			// 
			this.pnlOnNoData.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flow;
			resources.ApplyResources(this.pnlOnNoData, "pnlOnNoData");
			this.pnlOnNoData.Controls.Add(this.btnOnNoData);
			this.pnlOnNoData.Controls.Add(this.gbOnNodata);
			this.pnlOnNoData.Controls.Add(this.lblOnNoData);
			this.pnlOnNoData.Name = "pnlOnNoData";
			// 
			// btnOnNoData
			// 
			this.btnOnNoData.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			resources.ApplyResources(this.btnOnNoData, "btnOnNoData");
			this.btnOnNoData.Name = "btnOnNoData";
			this.btnOnNoData.UseVisualStyleBackColor = true;
			this.btnOnNoData.Click += new System.EventHandler(this.btnOnNoData_Click);
			// 
			// gbOnNodata
			// 
			this.gbOnNodata.BackColor = System.Drawing.Color.Transparent;
			this.gbOnNodata.Controls.Add(this.rbOnNoDataYes);
			this.gbOnNodata.Controls.Add(this.rbOnNoDataNo);
			this.gbOnNodata.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.gbOnNodata, "gbOnNodata");
			this.gbOnNodata.Name = "gbOnNodata";
			this.gbOnNodata.TabStop = false;
			// 
			// rbOnNoDataYes
			// 
			resources.ApplyResources(this.rbOnNoDataYes, "rbOnNoDataYes");
			this.rbOnNoDataYes.Name = "rbOnNoDataYes";
			this.rbOnNoDataYes.UseVisualStyleBackColor = true;
			this.rbOnNoDataYes.CheckedChanged += new System.EventHandler(this.rbOnNoDataYes_CheckedChanged);
			// 
			// rbOnNoDataNo
			// 
			resources.ApplyResources(this.rbOnNoDataNo, "rbOnNoDataNo");
			this.rbOnNoDataNo.Checked = true;
			this.rbOnNoDataNo.Name = "rbOnNoDataNo";
			this.rbOnNoDataNo.TabStop = true;
			this.rbOnNoDataNo.UseVisualStyleBackColor = true;
			// 
			// lblOnNoData
			// 
			this.lblOnNoData.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblOnNoData, "lblOnNoData");
			this.lblOnNoData.Name = "lblOnNoData";
			// 
			// panel2
			// 
			this.panel2.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowstop;
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// label18
			// 
			this.label18.BackColor = System.Drawing.Color.DarkGray;
			this.label18.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.label18, "label18");
			this.label18.Name = "label18";
			// 
			// lblHaveDataV1
			// 
			this.lblHaveDataV1.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.lblHaveDataV1, "lblHaveDataV1");
			this.lblHaveDataV1.Name = "lblHaveDataV1";
			// 
			// lblNo
			// 
			resources.ApplyResources(this.lblNo, "lblNo");
			this.lblNo.BackColor = System.Drawing.Color.Transparent;
			this.lblNo.Name = "lblNo";
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.DarkGray;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// gbToSaaS
			// 
			this.gbToSaaS.BackColor = System.Drawing.Color.FromArgb(232, 255, 255);
			this.gbToSaaS.Controls.Add(this.pictureBox5);
			this.gbToSaaS.Controls.Add(this.pnlSaaSSaveResultFile);
			this.gbToSaaS.Controls.Add(this.pnlSaaSUpdateSouceDbID);
			this.gbToSaaS.Controls.Add(this.label19);
			this.gbToSaaS.Controls.Add(this.label2);
			this.gbToSaaS.Controls.Add(this.pnlSaaSDataUpdate);
			resources.ApplyResources(this.gbToSaaS, "gbToSaaS");
			this.gbToSaaS.Name = "gbToSaaS";
			this.gbToSaaS.TabStop = false;
			// 
			// pictureBox5
			// 
			this.pictureBox5.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.trianglerdown;
			resources.ApplyResources(this.pictureBox5, "pictureBox5");
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.TabStop = false;
			// 
			// pnlSaaSSaveResultFile
			// 
			this.pnlSaaSSaveResultFile.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlSaaSSaveResultFile, "pnlSaaSSaveResultFile");
			this.pnlSaaSSaveResultFile.Controls.Add(this.btnSaaSSaveresultFileDetail);
			this.pnlSaaSSaveResultFile.Controls.Add(this.groupBox1);
			this.pnlSaaSSaveResultFile.Controls.Add(this.lblSaaSSaveresultFileDetail);
			this.pnlSaaSSaveResultFile.Name = "pnlSaaSSaveResultFile";
			// 
			// btnSaaSSaveresultFileDetail
			// 
			this.btnSaaSSaveresultFileDetail.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			resources.ApplyResources(this.btnSaaSSaveresultFileDetail, "btnSaaSSaveresultFileDetail");
			this.btnSaaSSaveresultFileDetail.Name = "btnSaaSSaveresultFileDetail";
			this.btnSaaSSaveresultFileDetail.UseVisualStyleBackColor = true;
			this.btnSaaSSaveresultFileDetail.Click += new System.EventHandler(this.btnSaaSSaveresultFileDetail_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this.rbSaaSSaveresultFileYes);
			this.groupBox1.Controls.Add(this.rbSaaSSaveresultFileNo);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// rbSaaSSaveresultFileYes
			// 
			resources.ApplyResources(this.rbSaaSSaveresultFileYes, "rbSaaSSaveresultFileYes");
			this.rbSaaSSaveresultFileYes.Name = "rbSaaSSaveresultFileYes";
			this.rbSaaSSaveresultFileYes.UseVisualStyleBackColor = true;
			this.rbSaaSSaveresultFileYes.CheckedChanged += new System.EventHandler(this.rbSaaSSaveresultFileYes_CheckedChanged);
			// 
			// rbSaaSSaveresultFileNo
			// 
			resources.ApplyResources(this.rbSaaSSaveresultFileNo, "rbSaaSSaveresultFileNo");
			this.rbSaaSSaveresultFileNo.Checked = true;
			this.rbSaaSSaveresultFileNo.Name = "rbSaaSSaveresultFileNo";
			this.rbSaaSSaveresultFileNo.TabStop = true;
			this.rbSaaSSaveresultFileNo.UseVisualStyleBackColor = true;
			// 
			// lblSaaSSaveresultFileDetail
			// 
			this.lblSaaSSaveresultFileDetail.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblSaaSSaveresultFileDetail, "lblSaaSSaveresultFileDetail");
			this.lblSaaSSaveresultFileDetail.Name = "lblSaaSSaveresultFileDetail";
			// 
			// pnlSaaSUpdateSouceDbID
			// 
			this.pnlSaaSUpdateSouceDbID.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlSaaSUpdateSouceDbID, "pnlSaaSUpdateSouceDbID");
			this.pnlSaaSUpdateSouceDbID.Controls.Add(this.btnSaaSUpdateSouceDbIDDetail);
			this.pnlSaaSUpdateSouceDbID.Controls.Add(this.groupBox2);
			this.pnlSaaSUpdateSouceDbID.Controls.Add(this.lblSaaSUpdateSouceDbIDDetail);
			this.pnlSaaSUpdateSouceDbID.Name = "pnlSaaSUpdateSouceDbID";
			// 
			// btnSaaSUpdateSouceDbIDDetail
			// 
			this.btnSaaSUpdateSouceDbIDDetail.Image = global::DataIntegratorStudio.Properties.Resources.processing;
			resources.ApplyResources(this.btnSaaSUpdateSouceDbIDDetail, "btnSaaSUpdateSouceDbIDDetail");
			this.btnSaaSUpdateSouceDbIDDetail.Name = "btnSaaSUpdateSouceDbIDDetail";
			this.btnSaaSUpdateSouceDbIDDetail.UseVisualStyleBackColor = true;
			this.btnSaaSUpdateSouceDbIDDetail.Click += new System.EventHandler(this.btnSaaSUpdateSouceDbIDDetail_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.BackColor = System.Drawing.Color.Transparent;
			this.groupBox2.Controls.Add(this.rbSaaSUpdateSouceDbIDYes);
			this.groupBox2.Controls.Add(this.rbSaaSUpdateSouceDbIDNo);
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// rbSaaSUpdateSouceDbIDYes
			// 
			resources.ApplyResources(this.rbSaaSUpdateSouceDbIDYes, "rbSaaSUpdateSouceDbIDYes");
			this.rbSaaSUpdateSouceDbIDYes.Name = "rbSaaSUpdateSouceDbIDYes";
			this.rbSaaSUpdateSouceDbIDYes.UseVisualStyleBackColor = true;
			// 
			// rbSaaSUpdateSouceDbIDNo
			// 
			resources.ApplyResources(this.rbSaaSUpdateSouceDbIDNo, "rbSaaSUpdateSouceDbIDNo");
			this.rbSaaSUpdateSouceDbIDNo.Checked = true;
			this.rbSaaSUpdateSouceDbIDNo.Name = "rbSaaSUpdateSouceDbIDNo";
			this.rbSaaSUpdateSouceDbIDNo.TabStop = true;
			this.rbSaaSUpdateSouceDbIDNo.UseVisualStyleBackColor = true;
			this.rbSaaSUpdateSouceDbIDNo.CheckedChanged += new System.EventHandler(this.rbSaaSUpdateSouceDbIDNo_CheckedChanged);
			// 
			// lblSaaSUpdateSouceDbIDDetail
			// 
			this.lblSaaSUpdateSouceDbIDDetail.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblSaaSUpdateSouceDbIDDetail, "lblSaaSUpdateSouceDbIDDetail");
			this.lblSaaSUpdateSouceDbIDDetail.Name = "lblSaaSUpdateSouceDbIDDetail";
			// 
			// label19
			// 
			this.label19.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.label19, "label19");
			this.label19.Name = "label19";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.DarkGray;
			this.label2.Cursor = System.Windows.Forms.Cursors.Default;
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// pnlSaaSDataUpdate
			// 
			this.pnlSaaSDataUpdate.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlSaaSDataUpdate, "pnlSaaSDataUpdate");
			this.pnlSaaSDataUpdate.Controls.Add(this.groupBox5);
			this.pnlSaaSDataUpdate.Controls.Add(this.lblSaaSDataUpdate);
			this.pnlSaaSDataUpdate.Name = "pnlSaaSDataUpdate";
			// 
			// groupBox5
			// 
			this.groupBox5.BackColor = System.Drawing.Color.Transparent;
			this.groupBox5.Controls.Add(this.rbUpsert);
			this.groupBox5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// rbUpsert
			// 
			resources.ApplyResources(this.rbUpsert, "rbUpsert");
			this.rbUpsert.Checked = true;
			this.rbUpsert.Name = "rbUpsert";
			this.rbUpsert.TabStop = true;
			this.rbUpsert.UseVisualStyleBackColor = true;
			// 
			// lblSaaSDataUpdate
			// 
			this.lblSaaSDataUpdate.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblSaaSDataUpdate, "lblSaaSDataUpdate");
			this.lblSaaSDataUpdate.Name = "lblSaaSDataUpdate";
			// 
			// gbFromSaaS
			// 
			this.gbFromSaaS.BackColor = System.Drawing.Color.FromArgb(227, 237, 255);
			this.gbFromSaaS.Controls.Add(this.pictureBox8);
			this.gbFromSaaS.Controls.Add(this.pnlSaaSFrom);
			this.gbFromSaaS.Controls.Add(this.label15);
			this.gbFromSaaS.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.gbFromSaaS, "gbFromSaaS");
			this.gbFromSaaS.Name = "gbFromSaaS";
			this.gbFromSaaS.TabStop = false;
			// 
			// pictureBox8
			// 
			this.pictureBox8.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.triangleright;
			resources.ApplyResources(this.pictureBox8, "pictureBox8");
			this.pictureBox8.Name = "pictureBox8";
			this.pictureBox8.TabStop = false;
			// 
			// pnlSaaSFrom
			// 
			this.pnlSaaSFrom.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.flowactive;
			resources.ApplyResources(this.pnlSaaSFrom, "pnlSaaSFrom");
			this.pnlSaaSFrom.Controls.Add(this.chkUseBulkApi);
			this.pnlSaaSFrom.Controls.Add(this.lblSaaSFrom);
			this.pnlSaaSFrom.Cursor = System.Windows.Forms.Cursors.Default;
			this.pnlSaaSFrom.Name = "pnlSaaSFrom";
			// 
			// chkUseBulkApi
			// 
			resources.ApplyResources(this.chkUseBulkApi, "chkUseBulkApi");
			this.chkUseBulkApi.BackColor = System.Drawing.Color.Transparent;
			this.chkUseBulkApi.Name = "chkUseBulkApi";
			this.chkUseBulkApi.UseVisualStyleBackColor = false;
			this.chkUseBulkApi.CheckedChanged += new System.EventHandler(this.chkUseBulkApi_CheckedChanged);
			// 
			// lblSaaSFrom
			// 
			this.lblSaaSFrom.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblSaaSFrom, "lblSaaSFrom");
			this.lblSaaSFrom.Name = "lblSaaSFrom";
			// 
			// label15
			// 
			this.label15.BackColor = System.Drawing.Color.DarkGray;
			this.label15.Cursor = System.Windows.Forms.Cursors.Default;
			this.label15.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";
			// 
			// tcstorageplace
			// 
			this.tcstorageplace.Controls.Add(this.tabRDBFrom);
			this.tcstorageplace.Controls.Add(this.tabFileFrom);
			this.tcstorageplace.Controls.Add(this.tabSaaSFrom);
			this.tcstorageplace.Controls.Add(this.tabRdbTo);
			this.tcstorageplace.Controls.Add(this.tabFileTo);
			this.tcstorageplace.Controls.Add(this.tabSaaSTo);
			resources.ApplyResources(this.tcstorageplace, "tcstorageplace");
			this.tcstorageplace.Name = "tcstorageplace";
			this.tcstorageplace.SelectedIndex = 0;
			// 
			// tabRDBFrom
			// 
			this.tabRDBFrom.Controls.Add(this.gbFromRdb);
			resources.ApplyResources(this.tabRDBFrom, "tabRDBFrom");
			this.tabRDBFrom.Name = "tabRDBFrom";
			this.tabRDBFrom.UseVisualStyleBackColor = true;
			// 
			// tabFileFrom
			// 
			this.tabFileFrom.Controls.Add(this.gbFromFile);
			resources.ApplyResources(this.tabFileFrom, "tabFileFrom");
			this.tabFileFrom.Name = "tabFileFrom";
			this.tabFileFrom.UseVisualStyleBackColor = true;
			// 
			// tabSaaSFrom
			// 
			this.tabSaaSFrom.Controls.Add(this.gbFromSaaS);
			resources.ApplyResources(this.tabSaaSFrom, "tabSaaSFrom");
			this.tabSaaSFrom.Name = "tabSaaSFrom";
			this.tabSaaSFrom.UseVisualStyleBackColor = true;
			// 
			// tabRdbTo
			// 
			this.tabRdbTo.Controls.Add(this.gbToRDB);
			resources.ApplyResources(this.tabRdbTo, "tabRdbTo");
			this.tabRdbTo.Name = "tabRdbTo";
			this.tabRdbTo.UseVisualStyleBackColor = true;
			// 
			// tabFileTo
			// 
			this.tabFileTo.Controls.Add(this.gbToFile);
			resources.ApplyResources(this.tabFileTo, "tabFileTo");
			this.tabFileTo.Name = "tabFileTo";
			this.tabFileTo.UseVisualStyleBackColor = true;
			// 
			// tabSaaSTo
			// 
			this.tabSaaSTo.Controls.Add(this.gbToSaaS);
			resources.ApplyResources(this.tabSaaSTo, "tabSaaSTo");
			this.tabSaaSTo.Name = "tabSaaSTo";
			this.tabSaaSTo.UseVisualStyleBackColor = true;
			// 
			// pictureBox2
			// 
			this.pictureBox2.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.triangleright;
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// pbHaveDataDownArrow
			// 
			this.pbHaveDataDownArrow.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.trianglerdown;
			resources.ApplyResources(this.pbHaveDataDownArrow, "pbHaveDataDownArrow");
			this.pbHaveDataDownArrow.Name = "pbHaveDataDownArrow";
			this.pbHaveDataDownArrow.TabStop = false;
			// 
			// pictureBox7
			// 
			this.pictureBox7.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.triangleright;
			resources.ApplyResources(this.pictureBox7, "pictureBox7");
			this.pictureBox7.Name = "pictureBox7";
			this.pictureBox7.TabStop = false;
			// 
			// pbRdbRightArrow
			// 
			this.pbRdbRightArrow.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.triangleright;
			resources.ApplyResources(this.pbRdbRightArrow, "pbRdbRightArrow");
			this.pbRdbRightArrow.Name = "pbRdbRightArrow";
			this.pbRdbRightArrow.TabStop = false;
			// 
			// FrmMappingDetail
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.pbRdbRightArrow);
			this.Controls.Add(this.pictureBox7);
			this.Controls.Add(this.pbHaveDataDownArrow);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.lblNo);
			this.Controls.Add(this.lblHaveDate);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblHaveDataV1);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.pnlOnNoData);
			this.Controls.Add(this.lblNoData);
			this.Controls.Add(this.lblHaveDataH1);
			this.Controls.Add(this.panel7);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.pnlOnFailure);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.pnlOnSuccess);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.pictureBox11);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.pnlStart);
			this.Controls.Add(this.lblHaveDataV2);
			this.Controls.Add(this.label18);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tcstorageplace);
			this.MaximizeBox = false;
			this.Name = "FrmMappingDetail";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMappingDetail_FormClosing);
			this.gbFromRdb.ResumeLayout(false);
			this.pnlSourcePost.ResumeLayout(false);
			this.gbSourcePostDetail.ResumeLayout(false);
			this.gbSourcePostDetail.PerformLayout();
			this.pnlTask.ResumeLayout(false);
			this.pnlSourcePre.ResumeLayout(false);
			this.gbSourcePreDetail.ResumeLayout(false);
			this.gbSourcePreDetail.PerformLayout();
			this.gbToRDB.ResumeLayout(false);
			this.gbToRDB.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbDown1)).EndInit();
			this.pnlDropStaging.ResumeLayout(false);
			this.gbDropStaging.ResumeLayout(false);
			this.gbDropStaging.PerformLayout();
			this.pnlStaging.ResumeLayout(false);
			this.pnlStaging.PerformLayout();
			this.pnlTargetPost.ResumeLayout(false);
			this.gbTargetPostDetail.ResumeLayout(false);
			this.gbTargetPostDetail.PerformLayout();
			this.pnlTargetPre.ResumeLayout(false);
			this.gbTargetPreDetail.ResumeLayout(false);
			this.gbTargetPreDetail.PerformLayout();
			this.pnlDataUpdate.ResumeLayout(false);
			this.gbDataUpdate.ResumeLayout(false);
			this.gbDataUpdate.PerformLayout();
			this.pnlOnSuccess.ResumeLayout(false);
			this.gbOnSuccess.ResumeLayout(false);
			this.gbOnSuccess.PerformLayout();
			this.pnlOnFailure.ResumeLayout(false);
			this.gbOnFailure.ResumeLayout(false);
			this.gbOnFailure.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.gbFromFile.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			this.pnlReadFile.ResumeLayout(false);
			this.gbReadFile.ResumeLayout(false);
			this.gbReadFile.PerformLayout();
			this.pnlRead.ResumeLayout(false);
			this.gbToFile.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.pnlFileTo.ResumeLayout(false);
			this.pnlOnNoData.ResumeLayout(false);
			this.gbOnNodata.ResumeLayout(false);
			this.gbOnNodata.PerformLayout();
			this.gbToSaaS.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
			this.pnlSaaSSaveResultFile.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.pnlSaaSUpdateSouceDbID.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.pnlSaaSDataUpdate.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.gbFromSaaS.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
			this.pnlSaaSFrom.ResumeLayout(false);
			this.pnlSaaSFrom.PerformLayout();
			this.tcstorageplace.ResumeLayout(false);
			this.tabRDBFrom.ResumeLayout(false);
			this.tabFileFrom.ResumeLayout(false);
			this.tabSaaSFrom.ResumeLayout(false);
			this.tabRdbTo.ResumeLayout(false);
			this.tabFileTo.ResumeLayout(false);
			this.tabSaaSTo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbHaveDataDownArrow)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbRdbRightArrow)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// Disposed in Dispose when not null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Placed inside tabRDBFrom at design time and moved onto the form by SetGroupBoxVisible
		/// when the source is an RDB.
		/// </summary>
		private System.Windows.Forms.GroupBox gbFromRdb;
		private System.Windows.Forms.Panel pnlSourcePre;
		private System.Windows.Forms.Button btnSourcePreDetail;
		private System.Windows.Forms.GroupBox gbSourcePreDetail;
		private System.Windows.Forms.RadioButton rbSourcePreYes;
		private System.Windows.Forms.RadioButton rbSourcePreNo;
		private System.Windows.Forms.Label lblSourcePreDetail;
		private System.Windows.Forms.Panel pnlTask;
		private System.Windows.Forms.Label lblTaskName;
		private System.Windows.Forms.GroupBox gbToRDB;
		private System.Windows.Forms.Label lblTargetPostDetail;
		private System.Windows.Forms.Label lblDataUpdate;
		private System.Windows.Forms.Panel pnlTargetPost;
		private System.Windows.Forms.GroupBox gbTargetPostDetail;
		private System.Windows.Forms.RadioButton rbTargetPostYes;
		private System.Windows.Forms.RadioButton rbTargetPostNo;
		private System.Windows.Forms.Label lblTargetPreDetail;
		private System.Windows.Forms.Panel pnlTargetPre;
		private System.Windows.Forms.GroupBox gbTargetPreDetail;
		private System.Windows.Forms.RadioButton rbTargetPreYes;
		private System.Windows.Forms.RadioButton rbTargetPreNo;
		private System.Windows.Forms.Panel pnlDataUpdate;
		private System.Windows.Forms.GroupBox gbDataUpdate;
		private System.Windows.Forms.RadioButton rbDataUpdateCustom;
		private System.Windows.Forms.RadioButton rbDataUpdateAppend;
		private System.Windows.Forms.RadioButton rbDataUpdateMerge;
		private System.Windows.Forms.Panel pnlDropStaging;
		private System.Windows.Forms.GroupBox gbDropStaging;
		private System.Windows.Forms.RadioButton rbDropStagingYes;
		private System.Windows.Forms.RadioButton rbDropStagingNo;
		private System.Windows.Forms.Label lblDropStaging;
		private System.Windows.Forms.Panel pnlSourcePost;
		private System.Windows.Forms.Label lblSourcePostDetail;
		private System.Windows.Forms.Panel pnlStaging;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.Panel pnlStart;
		private System.Windows.Forms.Button btnSourcePostDetail;
		private System.Windows.Forms.GroupBox gbSourcePostDetail;
		private System.Windows.Forms.RadioButton rbSourcePostYes;
		private System.Windows.Forms.RadioButton rbSourcePostNo;
		private System.Windows.Forms.Label lblStaging;
		/// <summary>
		/// Copied into StagingTableName on merge; for SQL Server targets it may be rewritten after
		/// the staging detail dialog.
		/// </summary>
		private System.Windows.Forms.TextBox txtStagingTableName;
		private System.Windows.Forms.Button btnTargetPostDetail;
		private System.Windows.Forms.Button btnTargetPreDetail;
		private System.Windows.Forms.Button btnDataUpdate;
		/// <summary>
		/// Changes by the user are confirmed in chkDeleteTargetData_CheckedChanged.
		/// </summary>
		private System.Windows.Forms.CheckBox chkDeleteTargetData;
		private System.Windows.Forms.Label lblStagingTableName;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Panel pnlOnSuccess;
		private System.Windows.Forms.Button btnOnSuccess;
		private System.Windows.Forms.GroupBox gbOnSuccess;
		private System.Windows.Forms.RadioButton rbOnSuccessYes;
		private System.Windows.Forms.RadioButton rbonSuccessNo;
		private System.Windows.Forms.Label lblOnSuccess;
		private System.Windows.Forms.Panel pnlOnFailure;
		private System.Windows.Forms.Button btnOnFailure;
		private System.Windows.Forms.GroupBox gbOnFailure;
		private System.Windows.Forms.RadioButton rbOnFailureYes;
		private System.Windows.Forms.RadioButton rbOnFailureNo;
		private System.Windows.Forms.Label lblOnFailure;
		private System.Windows.Forms.PictureBox pictureBox11;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lblHaveDataH1;
		private System.Windows.Forms.Label lblHaveDataV2;
		private System.Windows.Forms.Label lblNoData;
		private System.Windows.Forms.Label lblHaveDate;
		private System.Windows.Forms.GroupBox gbFromFile;
		private System.Windows.Forms.GroupBox gbToFile;
		private System.Windows.Forms.Panel pnlFileTo;
		private System.Windows.Forms.Label lblFileV1;
		private System.Windows.Forms.Label lblFileTo;
		private System.Windows.Forms.Label lblFileH1;
		private System.Windows.Forms.Label lblLineFile;
		private System.Windows.Forms.Panel pnlOnNoData;
		private System.Windows.Forms.Button btnOnNoData;
		private System.Windows.Forms.GroupBox gbOnNodata;
		private System.Windows.Forms.RadioButton rbOnNoDataYes;
		private System.Windows.Forms.RadioButton rbOnNoDataNo;
		private System.Windows.Forms.Label lblOnNoData;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label lblHaveDataV1;
		private System.Windows.Forms.Label lblNo;
		private System.Windows.Forms.Panel pnlRead;
		private System.Windows.Forms.Label lblRead;
		private System.Windows.Forms.Panel pnlReadFile;
		/// <summary>
		/// Its Tag selects the web-request or read-file dialog in the click handler.
		/// </summary>
		private System.Windows.Forms.Button btnReadFileDetail;
		private System.Windows.Forms.Label lblReadFileDetail;
		private System.Windows.Forms.GroupBox gbReadFile;
		private System.Windows.Forms.RadioButton rbReadFileFileList;
		private System.Windows.Forms.RadioButton rbReadFileSingle;
		private System.Windows.Forms.Button btnStagingDetail;
		private System.Windows.Forms.Button btnBindValueSource;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox gbToSaaS;
		private System.Windows.Forms.Panel pnlSaaSUpdateSouceDbID;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton rbSaaSUpdateSouceDbIDYes;
		private System.Windows.Forms.RadioButton rbSaaSUpdateSouceDbIDNo;
		private System.Windows.Forms.Label lblSaaSUpdateSouceDbIDDetail;
		private System.Windows.Forms.Panel pnlSaaSDataUpdate;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.RadioButton rbUpsert;
		private System.Windows.Forms.Label lblSaaSDataUpdate;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox gbFromSaaS;
		private System.Windows.Forms.Panel pnlSaaSFrom;
		private System.Windows.Forms.Label lblSaaSFrom;
		private System.Windows.Forms.Label label15;
		/// <summary>
		/// Holds all six source and target group boxes at design time; only the boxes matching the
		/// connection types are lifted onto the form.
		/// </summary>
		private System.Windows.Forms.TabControl tcstorageplace;
		private System.Windows.Forms.TabPage tabFileFrom;
		private System.Windows.Forms.TabPage tabSaaSFrom;
		private System.Windows.Forms.TabPage tabSaaSTo;
		private System.Windows.Forms.TabPage tabFileTo;
		private System.Windows.Forms.TabPage tabRDBFrom;
		private System.Windows.Forms.TabPage tabRdbTo;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Button btnSaaSUpdateSouceDbIDDetail;
		private System.Windows.Forms.Panel pnlSaaSSaveResultFile;
		private System.Windows.Forms.Button btnSaaSSaveresultFileDetail;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbSaaSSaveresultFileYes;
		private System.Windows.Forms.RadioButton rbSaaSSaveresultFileNo;
		private System.Windows.Forms.Label lblSaaSSaveresultFileDetail;
		private System.Windows.Forms.CheckBox chkUseBulkApi;
		private System.Windows.Forms.Label lblLineRdbSource;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pbDown1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBox5;
		private System.Windows.Forms.PictureBox pictureBox6;
		/// <summary>
		/// Its bottom edge sets the vertical position of the target group box.
		/// </summary>
		private System.Windows.Forms.PictureBox pbHaveDataDownArrow;
		private System.Windows.Forms.PictureBox pictureBox7;
		/// <summary>
		/// Shown only when the source connection is an RDB.
		/// </summary>
		private System.Windows.Forms.PictureBox pbRdbRightArrow;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.PictureBox pictureBox8;
	}
}
