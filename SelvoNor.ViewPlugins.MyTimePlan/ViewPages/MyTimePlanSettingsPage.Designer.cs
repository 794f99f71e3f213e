namespace SelvoNor.ViewPlugins.MyTimePlan.ViewPages
{
    partial class MyTimePlanSettingsPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyTimePlanSettingsPage));
            this.lblAuthToken = new System.Windows.Forms.Label();
            this.lblWebservice = new System.Windows.Forms.Label();
            this.txtAuthToken = new System.Windows.Forms.TextBox();
            this.txtWebservice = new System.Windows.Forms.TextBox();
            this.btnTestConnection = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblAuthToken
            // 
            resources.ApplyResources(this.lblAuthToken, "lblAuthToken");
            this.lblAuthToken.Name = "lblAuthToken";
            // 
            // lblWebservice
            // 
            resources.ApplyResources(this.lblWebservice, "lblWebservice");
            this.lblWebservice.Name = "lblWebservice";
            // 
            // txtAuthToken
            // 
            resources.ApplyResources(this.txtAuthToken, "txtAuthToken");
            this.txtAuthToken.Name = "txtAuthToken";
            this.txtAuthToken.TextChanged += new System.EventHandler(this.Input_TextChanged);
            // 
            // txtWebservice
            // 
            resources.ApplyResources(this.txtWebservice, "txtWebservice");
            this.txtWebservice.Name = "txtWebservice";
            this.txtWebservice.TextChanged += new System.EventHandler(this.Input_TextChanged);
            // 
            // btnTestConnection
            // 
            resources.ApplyResources(this.btnTestConnection, "btnTestConnection");
            this.btnTestConnection.Name = "btnTestConnection";
            this.btnTestConnection.UseVisualStyleBackColor = true;
            this.btnTestConnection.Click += new System.EventHandler(this.btnTestConnection_Click);
            // 
            // MyTimePlanSettingsPage
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnTestConnection);
            this.Controls.Add(this.txtWebservice);
            this.Controls.Add(this.txtAuthToken);
            this.Controls.Add(this.lblWebservice);
            this.Controls.Add(this.lblAuthToken);
            this.Name = "MyTimePlanSettingsPage";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblAuthToken;
        private System.Windows.Forms.Label lblWebservice;
        private System.Windows.Forms.TextBox txtAuthToken;
        private System.Windows.Forms.TextBox txtWebservice;
        private System.Windows.Forms.Button btnTestConnection;
    }
}
