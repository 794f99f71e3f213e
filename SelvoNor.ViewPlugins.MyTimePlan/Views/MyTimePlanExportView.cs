/*
 * Shows a window that exports MyTimePlan transactions from a chosen start time and previews them
 * in a grid. LoadSettings reads the stored setting on load and whenever a change with the plugin's
 * cache tag arrives. It enables the picker, buttons and grid only for a valid setting and
 * otherwise covers the grid with a prompt label. The export button runs Export under a progress
 * indicator; Export calls the manager created in OnLoad and maps the returned status to a message.
 * A weak reference to the administration settings plugin, found in the constructor, backs the
 * settings context bar item.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;

using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.Utilities.Validation;

using SelvoNor.ViewCore;
using SelvoNor.ViewCore.BaseForms;
using SelvoNor.ViewCore.Constants;
using SelvoNor.ViewCore.Dialogs;
using SelvoNor.ViewCore.Enums;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;

using SelvoNor.Controls;
using SelvoNor.Controls.Columns;
using SelvoNor.Controls.Rows;
using SelvoNor.Controls.Cells;

using SelvoNor.ViewPlugins.MyTimePlan.Api;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;
using SelvoNor.ViewPlugins.MyTimePlan.Properties;

namespace SelvoNor.ViewPlugins.MyTimePlan.Views
{
    public class MyTimePlanExportView : ViewBase
    {
        /// <summary>
        /// A weak reference does not keep the plugin from being collected; null when no implementor
        /// was found, which hides the settings item and makes EditMyTimePlanSettings do nothing.
        /// </summary>
        private WeakReference administrationSettingsHandler;
        /// <summary>
        /// Created in OnLoad, so Export depends on the view having loaded before the export button
        /// is clicked.
        /// </summary>
        private IMyTimePlanManager mtpManager;

        public MyTimePlanExportView()
            : base()
        {
            InitializeComponent();

            HeaderText = Resources.MyTimePlan;
            Attributes = ViewAttributes.FixedSize | DefaultSmallViewAttributes;
            // Looks up the plugin that implements the administration settings view; the result may
            // be null.
            IPlugin administrationSettings = PluginEntry.Framework.FindImplementor(this, 
                                                                                  ViewNames.POSAdministrationSettingsView, 
                                                                                  null);

            administrationSettingsHandler = administrationSettings != null ? new WeakReference(administrationSettings) : null;
            // Joins the culture's short date and short time patterns with a space, so the picker,
            // set to Custom format in InitializeComponent, lets the user pick a time as well as a
            // day.
            dtExportFrom.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            dtExportFrom.Value = DateTime.Now;
            lvPreview.AutoSizeColumns();
        }

        protected override string LogicalContextName
        {
            get { return Resources.MyTimePlan; }
        }

        /// <summary>
        /// Empty because the view is not tied to a single record.
        /// </summary>
        public override RecordIdentifier ID
        {
            get { return RecordIdentifier.Empty; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadSettings();
            // Built after LoadSettings from the same data model that the settings lookup and the
            // preview use.
            mtpManager = new MyTimePlanManager(PluginEntry.DataModel);
        }

        protected override void OnSetupContextBarItems(ContextBarItemConstructionArguments arguments)
        {
            // The item is added only in this view's own "Forms" category, only for users with the
            // settings permission, and only when an administration settings plugin was found.
            if (arguments.CategoryKey == GetType().ToString() + "Forms"
                && PluginEntry.DataModel.HasPermission(SelvoNor.ViewCore.DataEntityTypes.MyTimePlan_Settings_Permission)
                && administrationSettingsHandler != null)
            {
                arguments.Add(new ContextBarItem(Resources.MyTimePlanSettings, EditMyTimePlanSettings), 100);
            }
        }

        /// <summary>
        /// The view holds no editable record, so a revert loads nothing, DataIsModified always
        /// reports false and SaveData succeeds without doing any work.
        /// </summary>
        protected override void LoadData(bool isRevert)
        {
            //nothing to do
        }

        protected override bool DataIsModified()
        {
            return false;
        }

        protected override bool SaveData()
        {
            return true;
        }

        public override void OnDataChanged(DataEntityChangeType changeHint,
                                           string objectName,
                                           RecordIdentifier changeIdentifier,
                                           object param)
        {
            // Reloading here lets the controls switch on or off as soon as the settings change,
            // without reopening the view.
            if (objectName == MyTimePlanConstants.CacheTag)
            {
                LoadSettings();
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Export runs inside the progress delegate and calls HideProgress itself before it
            // shows a result dialog.
            ShowProgress(delegate { Export(); }, Resources.Exporting);
        }

        private void Export()
        {
            // The true flag marks a manual export that starts at the picker's value.
            ExportStatus status = mtpManager.ExportRecords(dtExportFrom.Value, true);
            HideProgress();

            // Success and NothingToExport show information dialogs; every other status, including
            // SettingsInvalid and DbConnectionInvalid, shows the generic failure message.
            if (status == ExportStatus.Success)
            {
                MessageDialog.Show(Resources.ExportSucces, Resources.MyTimePlanExportCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (status == ExportStatus.NothingToExport)
            {
                MessageDialog.Show(Resources.NoData, Resources.MyTimePlanExportCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageDialog.Show(Resources.ExportFailed, Resources.MyTimePlanExportCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void LoadSettings()
        {
            MyTimePlanSetting setting = PluginProviders.MyTimePlanSettingData.Get(PluginEntry.DataModel);
            bool valid;
            // A missing setting counts as invalid, the same as one whose IsValid returns false.
            valid = setting != null && setting.IsValid();

            // All input controls follow the single valid flag, so neither a preview nor an export
            // can start without usable settings.
            dtExportFrom.Enabled = valid;
            btnDisplayPreview.Enabled = valid;
            btnExport.Enabled = valid;
            lvPreview.Enabled = valid;

            // lblNoSettings covers the grid inside the same group box, so it is sent back and
            // emptied when the setting is valid, and brought to the front with a prompt otherwise.
            if (valid)
            {
                lblNoSettings.SendToBack();
                lblNoSettings.Text = string.Empty;
            }
            else
            {
                lblNoSettings.BringToFront();
                lblNoSettings.Text = Resources.ConfigureSettings;
            }
        }

        private void btnDisplayPreview_Click(object sender, EventArgs e)
        {
            LoadPreviewData();
        }

        private void LoadPreviewData()
        {
            // Queries with the manual flag set and the picker's time, the same inputs Export
            // passes to the manager.
            List<MyTimePlanTransaction> transactionList = PluginProviders.MyTimePlanTransactionData.GetList(PluginEntry.DataModel, true, dtExportFrom.Value);
            // Clearing first makes each click replace the preview rather than add to it.
            lvPreview.ClearRows();

            foreach (MyTimePlanTransaction transaction in transactionList)
            {
                Row row = new Row();

                // IntervalFrom fills both the Date and From columns, while IntervalTo fills only a
                // time, so the To column shows no date.
                row.AddText(transaction.IntervalFrom.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern));
                row.AddText(transaction.IntervalFrom.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
                row.AddText(transaction.IntervalTo.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
                row.AddCell(new NumericCell(transaction.NoOfTransactions.ToString(),transaction.NoOfTransactions));
                row.AddCell(new NumericCell(transaction.NoOfItems.ToString(),transaction.NoOfItems));
                // Each row keeps its source transaction in Tag.
                row.Tag = transaction;
                lvPreview.AddRow(row);
            }

            lvPreview.AutoSizeColumns(true);
        }

        private void EditMyTimePlanSettings(object sender, EventArgs e)
        {
            // Asks the administration settings plugin to open the MyTimePlan settings view;
            // nothing happens when the constructor found no plugin.
            if (administrationSettingsHandler != null)
            {
                ((IPlugin)administrationSettingsHandler.Target).Message(this, ViewNames.MyTimePlanSettingsView, null);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on explicit disposal and only when they exist;
            // the base class is always disposed afterwards.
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
            this.grpExport = new GroupBox();
            this.btnExport = new Button();
            this.dtExportFrom = new DateTimePicker();
            this.lblExportFrom = new Label();
            this.grpPreview = new GroupBox();
            this.btnDisplayPreview = new Button();
            this.lvPreview = new SelvoNor.Controls.ListView();
            this.columnDate = new Column();
            this.columnFrom = new Column();
            this.columnTo = new Column();
            this.columnSales = new Column();
            this.columnItems = new Column();
            this.lblNoSettings = new Label();
            this.pnlBottom.SuspendLayout();
            this.grpExport.SuspendLayout();
            this.grpPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.grpPreview);
            this.pnlBottom.Controls.Add(this.grpExport);
            this.pnlBottom.Size = new System.Drawing.Size(730, 514);
            // 
            // grpExport
            // 
            this.grpExport.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                                                    | AnchorStyles.Right));
            this.grpExport.Controls.Add(this.btnExport);
            this.grpExport.Controls.Add(this.dtExportFrom);
            this.grpExport.Controls.Add(this.lblExportFrom);
            this.grpExport.Location = new System.Drawing.Point(13, 13);
            this.grpExport.Name = "grpExport";
            this.grpExport.Size = new System.Drawing.Size(509, 81);
            this.grpExport.TabIndex = 1;
            this.grpExport.TabStop = false;
            this.grpExport.Text = "Export";
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(254, 47);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(71, 23);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "Export";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // dtExportFrom
            // 
            this.dtExportFrom.Format = DateTimePickerFormat.Custom;
            this.dtExportFrom.Location = new System.Drawing.Point(170, 21);
            this.dtExportFrom.Name = "dtExportFrom";
            this.dtExportFrom.Size = new System.Drawing.Size(154, 20);
            this.dtExportFrom.TabIndex = 1;
            // 
            // lblExportFrom
            // 
            this.lblExportFrom.Location = new System.Drawing.Point(15, 19);
            this.lblExportFrom.Name = "lblExportFrom";
            this.lblExportFrom.Size = new System.Drawing.Size(149, 23);
            this.lblExportFrom.TabIndex = 0;
            this.lblExportFrom.Text = "From";
            this.lblExportFrom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // grpPreview
            // 
            this.grpPreview.Anchor = (AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                                       | AnchorStyles.Left) 
                                                      | AnchorStyles.Right));
            this.grpPreview.Controls.Add(this.btnDisplayPreview);
            this.grpPreview.Controls.Add(this.lvPreview);
            this.grpPreview.Controls.Add(this.lblNoSettings);
            this.grpPreview.Location = new System.Drawing.Point(13, 100);
            this.grpPreview.Name = "grpPreview";
            this.grpPreview.Size = new System.Drawing.Size(509, 411);
            this.grpPreview.TabIndex = 2;
            this.grpPreview.TabStop = false;
            this.grpPreview.Text = "Batch details";
            // 
            // btnDisplayPreview
            // 
            this.btnDisplayPreview.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnDisplayPreview.Location = new System.Drawing.Point(398, 382);
            this.btnDisplayPreview.Name = "btnDisplayPreview";
            this.btnDisplayPreview.Size = new System.Drawing.Size(105, 23);
            this.btnDisplayPreview.TabIndex = 1;
            this.btnDisplayPreview.Text = "Display preview";
            this.btnDisplayPreview.UseVisualStyleBackColor = true;
            this.btnDisplayPreview.Click += new EventHandler(this.btnDisplayPreview_Click);
            // 
            // lvPreview
            // 
            this.lvPreview.Anchor = (AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                                      | AnchorStyles.Left)
                                                     | AnchorStyles.Right));
            this.lvPreview.BuddyControl = null;
            this.lvPreview.Columns.Add(this.columnDate);
            this.lvPreview.Columns.Add(this.columnFrom);
            this.lvPreview.Columns.Add(this.columnTo);
            this.lvPreview.Columns.Add(this.columnSales);
            this.lvPreview.Columns.Add(this.columnItems);
            this.lvPreview.ContentBackColor = System.Drawing.Color.White;
            this.lvPreview.DefaultRowHeight = ((short)(22));
            this.lvPreview.EvenRowColor = System.Drawing.Color.FromArgb(((System.Byte)(234)), ((System.Byte)(236)), ((System.Byte)(226)));
            this.lvPreview.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lvPreview.HeaderHeight = ((short)(25));
            this.lvPreview.Location = new System.Drawing.Point(6, 19);
            this.lvPreview.Name = "lvPreview";
            this.lvPreview.OddRowColor = System.Drawing.Color.White;
            this.lvPreview.RowLineColor = System.Drawing.Color.LightGray;
            this.lvPreview.SecondarySortColumn = ((short)(-1));
            this.lvPreview.SelectionStyle = SelvoNor.Controls.ListView.SelectionStyleEnum.Grid;
            this.lvPreview.Size = new System.Drawing.Size(497, 357);
            this.lvPreview.SortSetting = "0:A";
            this.lvPreview.TabIndex = 0;
            // 
            // columnDate
            // 
            this.columnDate.AutoSize = true;
            this.columnDate.DefaultStyle = null;
            this.columnDate.HeaderText = "Date";
            this.columnDate.MaximumWidth = ((short)(0));
            this.columnDate.MinimumWidth = ((short)(10));
            this.columnDate.SecondarySortColumn = ((short)(-1));
            this.columnDate.Tag = null;
            this.columnDate.Width = ((short)(50));
            // 
            // columnFrom
            // 
            this.columnFrom.AutoSize = true;
            this.columnFrom.DefaultStyle = null;
            this.columnFrom.HeaderText = "From";
            this.columnFrom.MaximumWidth = ((short)(0));
            this.columnFrom.MinimumWidth = ((short)(10));
            this.columnFrom.SecondarySortColumn = ((short)(-1));
            this.columnFrom.Tag = null;
            this.columnFrom.Width = ((short)(50));
            // 
            // columnTo
            // 
            this.columnTo.AutoSize = true;
            this.columnTo.DefaultStyle = null;
            this.columnTo.HeaderText = "To";
            this.columnTo.MaximumWidth = ((short)(0));
            this.columnTo.MinimumWidth = ((short)(10));
            this.columnTo.SecondarySortColumn = ((short)(-1));
            this.columnTo.Tag = null;
            this.columnTo.Width = ((short)(50));
            // 
            // columnSales
            // 
            this.columnSales.AutoSize = true;
            this.columnSales.DefaultStyle = null;
            this.columnSales.HeaderText = "Sales";
            this.columnSales.MaximumWidth = ((short)(0));
            this.columnSales.MinimumWidth = ((short)(10));
            this.columnSales.SecondarySortColumn = ((short)(-1));
            this.columnSales.Tag = null;
            this.columnSales.Width = ((short)(50));
            // 
            // columnItems
            // 
            this.columnItems.AutoSize = true;
            this.columnItems.DefaultStyle = null;
            this.columnItems.HeaderText = "Items";
            this.columnItems.MaximumWidth = ((short)(0));
            this.columnItems.MinimumWidth = ((short)(10));
            this.columnItems.SecondarySortColumn = ((short)(-1));
            this.columnItems.Tag = null;
            this.columnItems.Width = ((short)(50));
            // 
            // lblNoSettings
            // 
            this.lblNoSettings.Anchor = (AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) 
                                                         | AnchorStyles.Right)));
            this.lblNoSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.lblNoSettings.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblNoSettings.Location = new System.Drawing.Point(6, 19);
            this.lblNoSettings.Name = "lblNoSettings";
            this.lblNoSettings.Size = new System.Drawing.Size(497, 389);
            this.lblNoSettings.TabIndex = 2;
            this.lblNoSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MyTimePlanExportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MyTimePlanExportView";
            this.Size = new System.Drawing.Size(753, 520);
            this.pnlBottom.ResumeLayout(false);
            this.grpExport.ResumeLayout(false);
            this.grpPreview.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// dtExportFrom, btnDisplayPreview, btnExport, lvPreview and lblNoSettings are the controls
        /// LoadSettings switches on or off according to the setting.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox grpExport;
        private GroupBox grpPreview;
        private SelvoNor.Controls.ListView lvPreview;
        private Column columnDate;
        private Column columnFrom;
        private Column columnTo;
        private Column columnSales;
        private Column columnItems;
        private Button btnDisplayPreview;
        private Label lblExportFrom;
        private DateTimePicker dtExportFrom;
        private Button btnExport;
        private Label lblNoSettings;
    }
}
