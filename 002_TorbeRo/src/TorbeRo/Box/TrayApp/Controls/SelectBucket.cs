/*
 * A combo box for a bucket name that can be typed or picked: after Init, the first drop-down lists
 * the account's root folders on a BackgroundWorker and fills them in when it completes. Changes
 * the control makes itself are wrapped in m_skipChanged, so only the user's edits raise Changed.
 * Results are kept only if they belong to the settings of the latest Init.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Client.Options;

namespace TorbeRo.Box.TrayApp.Controls
{
    /// <summary>
    /// Picks the bucket (container) of an account: the name can be typed, or chosen from the
    /// buckets the storage lists when the list is opened. The list is read again after Init,
    /// since the credentials may have changed. Its only host turns bucket creation off, so no
    /// create item is offered.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class SelectBucket : UserControl
    {
        /// <summary>
        /// Set by Init; null turns list loading off.
        /// </summary>
        private SolleToAccountSettings m_settings;
        /// <summary>
        /// True once the list is filled for m_settings; Init and errors leave it false, so the next
        /// drop-down loads again.
        /// </summary>
        private bool m_isLoaded;
        /// <summary>
        /// Suppresses Changed while the control rewrites the combo box itself.
        /// </summary>
        private bool m_skipChanged;
        private BackgroundWorker m_worker;

        private IContainer components = null;
        private Label lblBucketName;
        private ComboBox cmbBucket;
        private Label lblHint;

        public event EventHandler Changed;

        public SelectBucket()
        {
            InitializeComponent();
        }

        public string BucketNameLabel
        {
            set { lblBucketName.Text = value; }
        }

        public string SpecifyBucketString
        {
            set { lblHint.Text = value; }
        }

        public string CreateBucketString { get; set; }

        [DefaultValue(false)]
        public bool AllowCreateBucket { get; set; }

        /// <summary>
        /// The trimmed text must be non-empty, so a name of only spaces is invalid.
        /// </summary>
        public bool IsValid
        {
            get { return BucketName.Length > 0; }
        }

        [Browsable(false)]
        public string BucketName
        {
            get { return cmbBucket.Text.Trim(); }
        }

        /// <summary>
        /// Shows the settings' bucket name, or empty text when the settings or the name are null,
        /// without raising Changed.
        /// </summary>
        public void Init(SolleToAccountSettings settings)
        {
            m_skipChanged = true;
            m_settings = settings;
            m_isLoaded = false;
            cmbBucket.Items.Clear();
            cmbBucket.Text = settings != null ? settings.BucketName ?? string.Empty : string.Empty;
            m_skipChanged = false;
        }

        public void ClearBucket()
        {
            // Changed is raised by hand, since Init suppresses it.
            Init(null);
            OnChanged();
        }

        public void SetBucketNameFocus()
        {
            cmbBucket.Focus();
        }

        private void OnChanged()
        {
            if (m_skipChanged) return;
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        private void cmbBucket_DropDown(object sender, EventArgs e)
        {
            // Skips when the list is already loaded, when there are no settings, or while a load
            // still runs.
            if (m_isLoaded || m_settings == null || (m_worker != null && m_worker.IsBusy)) return;
            m_skipChanged = true;
            // The text is saved and restored around the item changes; the loading item shows until
            // the worker completes.
            string text = cmbBucket.Text;
            cmbBucket.Items.Clear();
            cmbBucket.Items.Add(Resources.strLoading);
            cmbBucket.Text = text;
            m_skipChanged = false;
            m_worker = new BackgroundWorker();
            m_worker.DoWork += worker_DoWork;
            m_worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            m_worker.RunWorkerAsync(m_settings);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var settings = (SolleToAccountSettings)e.Argument;
            StorageBase client = CloudConnectionFactory.Create(settings.Settings).GetClient();
            var names = new List<string>();
            foreach (StorageFolder folder in client.GetRootFolder().GetSubFolders())
            {
                names.Add(folder.GetName());
            }
            // Checked after the listing; when set, the names are dropped and the message becomes
            // the hint.
            if (client.ListBucketsAccessDenied)
            {
                throw new UnauthorizedAccessException(Resources.strListBucketsAccessDenied);
            }
            e.Result = new object[] { settings, names };
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The control may be gone by the time the worker ends.
            if (IsDisposed) return;
            m_skipChanged = true;
            string text = cmbBucket.Text;
            cmbBucket.Items.Clear();
            if (e.Error != null)
            {
                LogFacade.LogError("Bucket list error.", e.Error);
                lblHint.Text = e.Error.Message;
            }
            else if (((object[])e.Result)[0] == m_settings)
            {
                // Reached only when the worker ran with the very object now in m_settings; a load
                // from before a later Init is dropped, and the list stays unloaded.
                foreach (string name in (List<string>)((object[])e.Result)[1])
                {
                    cmbBucket.Items.Add(name);
                }
                m_isLoaded = true;
            }
            cmbBucket.Text = text;
            m_skipChanged = false;
        }

        private void cmbBucket_Changed(object sender, EventArgs e)
        {
            OnChanged();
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
            this.lblBucketName = new Label();
            this.cmbBucket = new ComboBox();
            this.lblHint = new Label();
            this.SuspendLayout();
            // 
            // lblBucketName
            // 
            this.lblBucketName.AutoSize = true;
            this.lblBucketName.Location = new System.Drawing.Point(12, 6);
            this.lblBucketName.Name = "lblBucketName";
            this.lblBucketName.Size = new System.Drawing.Size(110, 13);
            // 
            // cmbBucket
            // 
            this.cmbBucket.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbBucket.Location = new System.Drawing.Point(130, 3);
            this.cmbBucket.Name = "cmbBucket";
            this.cmbBucket.Size = new System.Drawing.Size(318, 21);
            this.cmbBucket.TabIndex = 0;
            this.cmbBucket.DropDown += new EventHandler(this.cmbBucket_DropDown);
            this.cmbBucket.SelectedIndexChanged += new EventHandler(this.cmbBucket_Changed);
            this.cmbBucket.TextChanged += new EventHandler(this.cmbBucket_Changed);
            // 
            // lblHint
            // 
            this.lblHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblHint.Location = new System.Drawing.Point(130, 27);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(318, 16);
            // 
            // SelectBucket
            // 
            this.Controls.Add(this.lblBucketName);
            this.Controls.Add(this.cmbBucket);
            this.Controls.Add(this.lblHint);
            this.Name = "SelectBucket";
            this.Size = new System.Drawing.Size(460, 46);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
