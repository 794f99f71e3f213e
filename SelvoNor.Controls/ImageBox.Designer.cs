namespace SelvoNor.Controls
{
    partial class ImageBox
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageBox));
            this.dbpImagePanel = new DoubleBufferedPanel();
            this.SuspendLayout();
            // 
            // dbpImagePanel
            // 
            resources.ApplyResources(this.dbpImagePanel, Strings.StringLookup.m(541984624));
            this.dbpImagePanel.BackColor = System.Drawing.Color.Transparent;
            this.dbpImagePanel.Name = Strings.StringLookup.m(541984624);
            this.dbpImagePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.dbpImagePanel_Paint);
            this.dbpImagePanel.Resize += new System.EventHandler(this.dbpImagePanel_Resize);
            // 
            // ImageBox
            // 
            resources.ApplyResources(this, Strings.StringLookup.m(541984441));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.dbpImagePanel);
            this.Name = Strings.StringLookup.m(541984620);
            this.ResumeLayout(false);

        }

        #endregion

        private DoubleBufferedPanel dbpImagePanel;
    }
}
