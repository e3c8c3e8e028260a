namespace TorbeRo.Shared.Controls
{
    partial class GoogleInstalledApplicationOptions
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoogleInstalledApplicationOptions));
            this.lblAccountSignedIn = new System.Windows.Forms.Label();
            this.txtAccountSignedIn = new System.Windows.Forms.TextBox();
            this.btnSignInOut = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblAccountSignedIn
            // 
            resources.ApplyResources(this.lblAccountSignedIn, "lblAccountSignedIn");
            this.lblAccountSignedIn.Name = "lblAccountSignedIn";
            // 
            // txtAccountSignedIn
            // 
            resources.ApplyResources(this.txtAccountSignedIn, "txtAccountSignedIn");
            this.txtAccountSignedIn.BackColor = System.Drawing.SystemColors.Window;
            this.txtAccountSignedIn.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtAccountSignedIn.Name = "txtAccountSignedIn";
            this.txtAccountSignedIn.ReadOnly = true;
            // 
            // btnSignInOut
            // 
            resources.ApplyResources(this.btnSignInOut, "btnSignInOut");
            this.btnSignInOut.Name = "btnSignInOut";
            this.btnSignInOut.UseVisualStyleBackColor = true;
            this.btnSignInOut.Click += new System.EventHandler(this.btnSignInOut_Click);
            // 
            // GoogleInstalledApplicationOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSignInOut);
            this.Controls.Add(this.txtAccountSignedIn);
            this.Controls.Add(this.lblAccountSignedIn);
            this.Name = "GoogleInstalledApplicationOptions";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblAccountSignedIn;
        private System.Windows.Forms.TextBox txtAccountSignedIn;
        private System.Windows.Forms.Button btnSignInOut;
    }
}
