/*
 * Shows a HistoryListView inside the shared options panel; it has no settings to fill or check.
 */
namespace TorbeRo.Box.TrayApp.Controls.Options
{
    using System.Windows.Forms;

    [System.Reflection.Obfuscation]
    public class HistoryView : BaseOptions
    {
        private System.ComponentModel.IContainer components;
        private HistoryListView historyListView;

        public override bool IsInit
        {
            get { return true; }
        }

        /// <summary>
        /// Stores true in m_isValid before returning it, so the view always counts as valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                m_isValid = true;
                return m_isValid;
            }
        }

        public HistoryView()
        {
            m_skipOnChanged = true;
            InitializeComponent();
            m_skipOnChanged = false;
        }

        /// <summary>
        /// Dispose does not stop the list's refresh timer; only this method does.
        /// </summary>
        public void DisposeTimer()
        {
            historyListView.StopRefreshTimer();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryView));
            this.historyListView = new HistoryListView();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.historyListView);
            // 
            // historyListView
            // 
            resources.ApplyResources(this.historyListView, "historyListView");
            this.historyListView.Name = "historyListView";
            // 
            // HistoryView
            // 
            this.Name = "HistoryView";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
