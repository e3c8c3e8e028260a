/*
 * Shows a tree of storage folders, filled lazily on background workers, and reports the chosen
 * folder through a read-only path box. Fill and each node expansion start a BackgroundWorker. Its
 * DoWork calls Browse and packs the parent node, the new nodes or an exception, and the remaining
 * path into an object array. RunWorkerCompleted then replaces that parent's children on the UI
 * thread. Each folder node gets a placeholder child so it can be expanded, and the placeholder's
 * Tag marks whether its load has started; with a path, each load follows the next segment until
 * the last is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TorbeRo.Client.Options;
using System.Windows.Forms;
using TorbeRo.Client.IO;

namespace TorbeRo.Shared.Controls
{
    [System.Reflection.Obfuscation(Exclude=true)]
    public partial class BrowserTree : UserControl
    {
        /// <summary>
        /// Hidden instance created only by GetTreeImages, so other code can share the designer's
        /// image list without a visible tree.
        /// </summary>
        private static BrowserTree m_instance;
        /// <summary>
        /// Worker of the most recent Fill; root results from any other worker are dropped in
        /// bworker_RunWorkerCompleted.
        /// </summary>
        private System.ComponentModel.BackgroundWorker m_rootWorker;
        #region Public Events

        public event EventHandler SelectedPathChanged;
        #endregion Public Events

        #region Public Constructors

        public BrowserTree()
        {
            this.InitializeComponent();
        }

        #endregion Public Constructors

        #region Public Properties

        public bool Valid
        {
            // True when the path box holds anything besides whitespace.
            get { return !string.IsNullOrEmpty(txtPath.Text.Trim()); }
        }
        [Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string SelectedPath
        {
            get { return txtPath.Text; }
            // Setting the path raises SelectedPathChanged through txtPath_TextChanged but changes
            // neither SelectedFolder nor the tree selection.
            set { txtPath.Text = value; }
        }

        [Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StorageFolder SelectedFolder { get; set; }

        /// <summary>
        /// Text of the placeholder nodes shown while a listing is loading.
        /// </summary>
        public string StrRetrievingData;
        /// <summary>
        /// When set and the message is non-empty, Browse turns a connection's denied bucket listing
        /// into an error shown to the user.
        /// </summary>
        public bool ShowListBucketsAccessDeniedError;
        public string ListBucketsAccessDeniedErrorMessage;
        [Localizable(false)]
        public string StrProductName;

        #endregion Public Properties

        #region Public Methods

        public void Fill(StorageFolder rootFolder, string path)
        {
            navigateTree.Nodes.Clear();
            // Image index 9 in both slots marks the placeholder; it stays until the root worker
            // completes.
            navigateTree.Nodes.Add(new TreeNode(this.StrRetrievingData, 9, 9));

            System.ComponentModel.BackgroundWorker bworker = new System.ComponentModel.BackgroundWorker();
            m_rootWorker = bworker;
            bworker.DoWork += this.bworker_DoWork;
            bworker.RunWorkerCompleted += this.bworker_RunWorkerCompleted;
            // A root request passes the folder itself in slot 0; bworker_DoWork tells it apart
            // from a node request by the type of that slot.
            bworker.RunWorkerAsync(new object[] { rootFolder, path });
        }

        public static ImageList GetTreeImages()
        {
            if (m_instance == null)
            {
                m_instance = new BrowserTree();
            }

            return m_instance.ilSmallIcons;
        }

        #endregion Public Methods

        #region Protected Methods

        protected virtual TreeNode[] Browse(StorageFolder folder)
        {
            List<TreeNode> nodes = new List<TreeNode>();

            // Runs on the worker thread, so a slow listing does not block the UI.
            StorageFolder[] items = folder.GetSubFolders();
            if (ShowListBucketsAccessDeniedError && !string.IsNullOrEmpty(ListBucketsAccessDeniedErrorMessage) && folder.GetConnection() != null && folder.GetConnection().ListBucketsAccessDenied)
            {
                // Caught in bworker_DoWork and shown by bworker_RunWorkerCompleted, which clears
                // the parent's children first.
                throw new Exception(ListBucketsAccessDeniedErrorMessage);
            }

            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    TreeNode treeNode = new TreeNode(items[i].GetName());
                    treeNode.Tag = items[i];

                    int imgIndex = this.GetImageIndex(items[i]);

                    treeNode.ImageIndex = imgIndex;
                    treeNode.SelectedImageIndex = imgIndex;

                    // adds a fake child node to show the expand arrow and load the 
                    // actual data during expanding
                    treeNode.Nodes.Add(new TreeNode(this.StrRetrievingData, 9, 9));

                    nodes.Add(treeNode);
                }
            }

            return nodes.ToArray();
        }

        protected virtual int GetImageIndex(StorageItem item)
        {
            // The returned numbers index ilSmallIcons; in the designer 3, 4 and 1 are keyed
            // bucket2.png, disk.png and folder.ico.
            switch (item.GetObjectType())
            {
                case ObjectType.Container:
                case ObjectType.Share:
                    return 3;

                case ObjectType.Drive:
                    return 4;

                case ObjectType.Folder:
                case ObjectType.VirtualFolder:
                    return 1;

                case ObjectType.Bucket:
                    bool hasError = ((StorageFolder)item).HasError();
                    // Buckets use 6 (open_bucket.png) or 7 (error_bucket.png) depending on
                    // HasError; any other type falls through to 0 (file.ico).
                    return !hasError ? 6 : 7;
            }

            return 0;
        }

        #endregion Protected Methods

        #region Private Methods

        private void LoadChildren(TreeNode node, string path)
        {
            // Only a node whose first child is an untouched placeholder loads; nodes from Browse
            // carry a StorageFolder in Tag, so a loaded level is not fetched again.
            if ((node.Nodes.Count > 0) && node.Nodes[0].Tag == null)
            {
                // Marking the placeholder before starting the worker stops a second expansion from
                // launching another load for the same node.
                node.Nodes[0].Tag = new object();

                System.ComponentModel.BackgroundWorker bworker = new System.ComponentModel.BackgroundWorker();
                bworker.DoWork += this.bworker_DoWork;
                bworker.RunWorkerCompleted += this.bworker_RunWorkerCompleted;
                bworker.RunWorkerAsync(new object[] { node, path });
            }
        }

        private void navigateTree_AfterExpand(object sender, TreeViewEventArgs e)
        {
            LoadChildren(e.Node, null);
        }

        protected virtual void bworker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            object[] res = e.Result as object[];
            // Only the latest root listing may replace the tree.
            if (res != null && (res[0] != null || sender == m_rootWorker))
            {
                TreeNode parentNode = (TreeNode)res[0];
                string path = (string)res[2];
                navigateTree.BeginUpdate();
                // A null parent node means a root listing, whose nodes replace the whole tree.
                TreeNodeCollection nodes = parentNode == null ? navigateTree.Nodes : parentNode.Nodes;

                // Clearing removes the placeholder in both the success and the error case.
                nodes.Clear();

                if (res[1] is Exception)
                {
                    MessageBox.Show(this, ((Exception)res[1]).Message, this.StrProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    TreeNode[] newNodes = (TreeNode[])res[1];
                    nodes.AddRange(newNodes);

                    if (!string.IsNullOrEmpty(path))
                    {
                        // Both separator kinds count and empty segments are dropped: \bucket/dir\
                        // splits into bucket and dir.
                        string[] pathItems = path.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                        if (pathItems.Length > 0)
                        {
                            foreach (TreeNode newNode in newNodes)
                            {
                                // Node text is compared without trailing backslashes, so a node
                                // shown as C:\ matches the segment C:; the comparison is
                                // case-sensitive.
                                if (string.Equals(newNode.Text.TrimEnd('\\'), pathItems[0]))
                                {
                                    string newPath = path.TrimStart(new char[] { '\\', '/' });
                                    if (newPath.StartsWith(pathItems[0]))
                                    {
                                        // Strips only the first segment and keeps the separator
                                        // before the rest: bucket\dir becomes \dir, which the trim
                                        // below does not treat as empty.
                                        newPath = newPath.Substring(pathItems[0].Length);
                                    }

                                    if (string.IsNullOrEmpty(newPath.Trim(new char[] { '\\', '/' })))
                                    {
                                        this.navigateTree.SelectedNode = newNode;
                                        this.navigateTree.Select();
                                    }
                                    else
                                    {
                                        // The matched node was just made by Browse with a fresh
                                        // placeholder, so LoadChildren always starts a worker here
                                        // and the walk continues one level down.
                                        LoadChildren(newNode, newPath);
                                    }

                                    // Only the first matching node is followed; if none matches,
                                    // the walk ends with nothing selected.
                                    break;                                    
                                }
                            }                            
                        }
                    }
                }

                navigateTree.EndUpdate();
                if (navigateTree.SelectedNode != null)
                {
                    navigateTree.SelectedNode.EnsureVisible();
                }
            }
        }

        protected void bworker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            object[] arguments = (object[])e.Argument;
            TreeNode node = arguments[0] as TreeNode;
            string path = arguments[1] as string;

            StorageFolder folder = node == null ? arguments[0] as StorageFolder : node.Tag as StorageFolder;
            if (folder == null)
            {
                // Leaving Result unset makes bworker_RunWorkerCompleted see null and change
                // nothing, so the placeholder stays.
                return;
            }

            try
            {

                System.Windows.Forms.TreeNode[] nodes = this.Browse(folder);
                e.Result = new object[] { node, nodes, path };
            }
            catch (Exception exception)
            {
                // The path is dropped on error, so no further levels load.
                e.Result = new object[] { node, exception, null };
            }
        }

        private void navigateTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Nodes without a StorageFolder tag, such as placeholders, set SelectedFolder to null
            // and leave the path box unchanged.
            SelectedFolder = e.Node.Tag as StorageFolder;
            if (SelectedFolder != null)
            {
                txtPath.Text = SelectedFolder.GetPath();
            }
        }

        private void txtPath_TextChanged(object sender, EventArgs e)
        {
            if (this.SelectedPathChanged != null)
            {
                // Raised for selections in the tree and for SelectedPath assignments alike, since
                // both go through the path box text.
                this.SelectedPathChanged(this, EventArgs.Empty);
            }
        }

        #endregion Private Methods
    }
}
