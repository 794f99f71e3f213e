namespace SelvoNor.Controls
{
    partial class CheckBoxSelectionListPanel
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckBoxSelectionListPanel));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnSelectNone = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.lvItems = new ListView();
            this.column1 = new SelvoNor.Controls.Columns.Column();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(Strings.StringLookup.m(541984370))));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, Strings.StringLookup.m(541984343));
            // 
            // btnSelectAll
            // 
            resources.ApplyResources(this.btnSelectAll, Strings.StringLookup.m(541984322));
            this.btnSelectAll.Name = Strings.StringLookup.m(541984322);
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnSelectAll);
            this.flowLayoutPanel1.Controls.Add(this.btnSelectNone);
            resources.ApplyResources(this.flowLayoutPanel1, Strings.StringLookup.m(541984305));
            this.flowLayoutPanel1.Name = Strings.StringLookup.m(541984305);
            // 
            // btnSelectNone
            // 
            resources.ApplyResources(this.btnSelectNone, Strings.StringLookup.m(541984296));
            this.btnSelectNone.Name = Strings.StringLookup.m(541984296);
            this.btnSelectNone.UseVisualStyleBackColor = true;
            this.btnSelectNone.Click += new System.EventHandler(this.btnSelectNone_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.panel2.Controls.Add(this.flowLayoutPanel1);
            this.panel2.Controls.Add(this.btnClose);
            resources.ApplyResources(this.panel2, Strings.StringLookup.m(541984260));
            this.panel2.Name = Strings.StringLookup.m(541984260);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, Strings.StringLookup.m(541984265));
            this.btnClose.Name = Strings.StringLookup.m(541984265);
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lvItems
            // 
            resources.ApplyResources(this.lvItems, Strings.StringLookup.m(541984504));
            this.lvItems.BackColor = System.Drawing.SystemColors.Window;
            this.lvItems.BuddyControl = null;
            this.lvItems.Columns.Add(this.column1);
            this.lvItems.ContentBackColor = System.Drawing.Color.White;
            this.lvItems.DefaultRowHeight = 22;
            this.lvItems.DimSelectionWhenDisabled = true;
            this.lvItems.EvenRowColor = System.Drawing.Color.FromArgb(234, 236, 226);
            this.lvItems.HeaderFont = new System.Drawing.Font(Strings.StringLookup.m(541984490), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lvItems.HeaderHeight = 0;
            this.lvItems.Name = Strings.StringLookup.m(541984504);
            this.lvItems.OddRowColor = System.Drawing.Color.White;
            this.lvItems.RowLineColor = System.Drawing.Color.LightGray;
            this.lvItems.SelectionStyle = ListView.SelectionStyleEnum.GradientRounded;
            this.lvItems.SortSetting = Strings.StringLookup.m(541984449);
            this.lvItems.CellAction += new CellActionDelegate(this.lvItems_CellAction);
            // 
            // column1
            // 
            this.column1.AutoSize = true;
            this.column1.Clickable = false;
            this.column1.DefaultStyle = null;
            resources.ApplyResources(this.column1, Strings.StringLookup.m(541984439));
            this.column1.MaximumWidth = 0;
            this.column1.MinimumWidth = 10;
            this.column1.Sizable = false;
            this.column1.Tag = null;
            this.column1.Width = 50;
            // 
            // CheckBoxSelectionListPanel
            // 
            resources.ApplyResources(this, Strings.StringLookup.m(541984441));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lvItems);
            this.Controls.Add(this.panel2);
            this.Name = Strings.StringLookup.m(541984429);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnSelectNone;
        private System.Windows.Forms.Panel panel2;
        private ListView lvItems;
        private SelvoNor.Controls.Columns.Column column1;
        private System.Windows.Forms.Button btnClose;
    }
}
