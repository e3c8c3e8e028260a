namespace TorbeRo.Box.TrayApp.Controls.Options {
    partial class StorageAccount {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StorageAccount));
            this.cloudTypePanel = new System.Windows.Forms.Panel();
            this.pictureCloudType = new System.Windows.Forms.PictureBox();
            this.lblCloudType = new System.Windows.Forms.Label();
            this.cmbCloudTypes = new System.Windows.Forms.ComboBox();
            this.optionsPanel = new System.Windows.Forms.Panel();
            this.lblLine = new System.Windows.Forms.Label();
            this.warningFreeLimit = new TorbeRo.Shared.Controls.WarningPrompt();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.cloudTypePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCloudType)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.lblDescription, "lblDescription");
            resources.ApplyResources(this.line, "line");
            this.panel.Controls.Add(this.optionsPanel);
            this.panel.Controls.Add(this.warningFreeLimit);
            this.panel.Controls.Add(this.lblLine);
            this.panel.Controls.Add(this.cloudTypePanel);
            resources.ApplyResources(this.panel, "panel");
            resources.ApplyResources(this.topPanel, "topPanel");
            this.cloudTypePanel.Controls.Add(this.pictureCloudType);
            this.cloudTypePanel.Controls.Add(this.lblCloudType);
            this.cloudTypePanel.Controls.Add(this.cmbCloudTypes);
            resources.ApplyResources(this.cloudTypePanel, "cloudTypePanel");
            this.cloudTypePanel.Name = "cloudTypePanel";
            this.pictureCloudType.Image = global::TorbeRo.Box.TrayApp.Properties.Resources.amazon32;
            resources.ApplyResources(this.pictureCloudType, "pictureCloudType");
            this.pictureCloudType.Name = "pictureCloudType";
            this.pictureCloudType.TabStop = false;
            resources.ApplyResources(this.lblCloudType, "lblCloudType");
            this.lblCloudType.Name = "lblCloudType";
            resources.ApplyResources(this.cmbCloudTypes, "cmbCloudTypes");
            this.cmbCloudTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCloudTypes.FormattingEnabled = true;
            this.cmbCloudTypes.Name = "cmbCloudTypes";
            this.cmbCloudTypes.SelectedIndexChanged += new System.EventHandler(this.cmbCloudTypes_SelectedIndexChanged);
            resources.ApplyResources(this.optionsPanel, "optionsPanel");
            this.optionsPanel.Name = "optionsPanel";
            this.lblLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblLine, "lblLine");
            this.lblLine.Name = "lblLine";
            this.warningFreeLimit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.warningFreeLimit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.warningFreeLimit, "warningFreeLimit");
            this.warningFreeLimit.Image = global::TorbeRo.Box.TrayApp.Properties.Resources.warning32;
            this.warningFreeLimit.Name = "warningFreeLimit";
            this.Name = "StorageAccount";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.cloudTypePanel.ResumeLayout(false);
            this.cloudTypePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCloudType)).EndInit();
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.Panel cloudTypePanel;
        private System.Windows.Forms.PictureBox pictureCloudType;
        private System.Windows.Forms.Label lblCloudType;
        private System.Windows.Forms.ComboBox cmbCloudTypes;
        protected System.Windows.Forms.Panel optionsPanel;
        protected System.Windows.Forms.Label lblLine;
        private TorbeRo.Shared.Controls.WarningPrompt warningFreeLimit;

        #endregion

        System.Windows.Forms.Padding IStorageAccountControl.Padding
        {
            get
            {
                return this.Padding;
            }
            set
            {
                this.Padding = value;
            }
        }


    }
}
