namespace TorbeRo.Shared.Controls.Activation
{
    partial class ActivationType
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton rdbFree;
        private System.Windows.Forms.RadioButton rdbTrial;
        private System.Windows.Forms.RadioButton radioButton3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivationType));
            this.rdbFree = new System.Windows.Forms.RadioButton();
            this.rdbTrial = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // rdbFree
            // 
            resources.ApplyResources(this.rdbFree, "rdbFree");
            this.rdbFree.Checked = true;
            this.rdbFree.Name = "rdbFree";
            this.rdbFree.TabStop = true;
            this.rdbFree.UseVisualStyleBackColor = true;
            // 
            // rdbTrial
            // 
            resources.ApplyResources(this.rdbTrial, "rdbTrial");
            this.rdbTrial.Name = "rdbTrial";
            this.rdbTrial.UseVisualStyleBackColor = true;
            // 
            // radioButton3
            // 
            resources.ApplyResources(this.radioButton3, "radioButton3");
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.UseVisualStyleBackColor = true;
            // 
            // ActivationType
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButton3);
            this.Controls.Add(this.rdbTrial);
            this.Controls.Add(this.rdbFree);
            this.Name = "ActivationType";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
