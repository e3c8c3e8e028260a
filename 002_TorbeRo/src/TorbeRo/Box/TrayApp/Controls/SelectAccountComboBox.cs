/*
 * Shows registered cloud accounts in an icon combo box, headed by a placeholder row that reads
 * either SelectString or CreateNewString. Init fills the list from ProductSettings, filtered by
 * AccountType. Opening the list removes the select placeholder, and closing it with nothing chosen
 * puts it back at index 0. Selection changes are held back while the list is open and raised once
 * when it closes. Picking the create-new row opens the add-account dialog; the new account is then
 * appended and selected, or the control falls back to the select placeholder. AccountComboBoxItem
 * wraps either an account or plain placeholder text.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using TorbeRo.Box.Engine;
using TorbeRo.Base;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Box.TrayApp.Utils;
using TorbeRo.Box.TrayApp.Dialogs;

namespace TorbeRo.Box.TrayApp.Controls
{
    [System.Reflection.Obfuscation]
    public class SelectAccountComboBox : DropDownComboBox
    {
        private CloudType m_accountType;
        /// <summary>
        /// Index last passed on to SelectedIndexChanged handlers; the same index is not raised
        /// twice in a row.
        /// </summary>
        private int m_prevSelectedIndex;
        private AccountComboBoxItem m_selectStringItem;
        private AccountComboBoxItem m_createNewStringItem;
        private System.ComponentModel.IContainer components = null;
        protected AccountComboBoxItem SelectStringItem
        {
            get
            {
                // Created once on first use so that reference comparisons with SelectedItem hold.
                // Its text is read from SelectString at that moment, so later changes to
                // SelectString do not reach it.
                if (m_selectStringItem == null)
                {
                    m_selectStringItem = new AccountComboBoxItem(SelectString);
                }
                return m_selectStringItem;
            }
        }
        protected AccountComboBoxItem CreateNewStringItem
        {
            get
            {
                // Same single-instance rule as the select placeholder, with its text taken from
                // CreateNewString on first use.
                if (m_createNewStringItem == null)
                {
                    m_createNewStringItem = new AccountComboBoxItem(CreateNewString);
                }
                return m_createNewStringItem;
            }
        }

        /// <summary>
        /// Used to display only accounts of specific CloudType.
        /// Value 'CloudType.Base' means show all registered accounts (Like CopyTo command).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CloudType AccountType
        {
            // Write-only and read by Init, so it must be set before Init runs to take effect.
            set
            {
                m_accountType = value;
            }
        }

        /// <summary>
        /// Used when 'AccountIsSelected' = false (i.e. first item is selected)
        /// </summary>
        [Localizable(true)]
        public string SelectString
        {
            get;
            set;
        }

        /// <summary>
        /// Used when 'AccountIsSelected' = false (i.e. first item is selected)
        /// </summary>
        [Localizable(true)]
        public string CreateNewString
        {
            get;
            set;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SolleToAccountSettings SelectedConnection
        {
            get
            {
                // Placeholder rows give null here, since they carry no account settings.
                if (!DesignModeChecker.IsInDesignMode(this))
                {
                    return ((AccountComboBoxItem)SelectedItem).AccountSettings;
                }

                return null;
            }

            set
            {
                if (value == null)
                {
                    return;
                }

                // Matches on the settings ID. When several rows match, the last one stays
                // selected. With no match, or a null value, the selection is left unchanged.
                foreach (AccountComboBoxItem account in Items)
                {
                    if (value.Settings.ID == account.AccountID)
                    {
                        SelectedItem = account;
                    }
                }
            }
        }

        /// <summary>
        /// Used to specify if combo box should show "All Accounts" item.
        /// Useful in search combo boxes.
        /// 
        /// Must be used together with AccountType.Base
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool AllowAllAccounts { get; set; }

        public bool AccountIsSelected
        {
            get
            {
                // A null selection and both placeholders all count as no account.
                if (SelectedItem == null)
                {
                    return false;
                }

                if (SelectedItem == SelectStringItem)
                {
                    return false;
                }

                if (SelectedItem == CreateNewStringItem)
                {
                    return false;
                }

                return true;
            }
        }

        public SelectAccountComboBox()
        {
            InitializeComponent();
        }

        #region Overriden methods

        public void Init()
        {
            // The list is rebuilt between BeginUpdate and EndUpdate. ClearItems empties both the
            // items and their icon map before one placeholder is added with image index -1, which
            // means no icon.
            this.BeginUpdate();
            //Setting ImageList 
            SetImageList(CloudStorageHelper.ImageList16);

            ClearItems();

            if (AllowAllAccounts)
            {
                AddItem(SelectStringItem, -1);
            }
            else
            {
                AddItem(CreateNewStringItem, -1);
            }

            int count = 0;

            foreach (SolleToAccountSettings account in ProductSettings.RegisteredAccounts.CBSettingsCollection)
            {
                // CloudType.Base keeps every account; any other type keeps only accounts of that
                // type.
                if ((account.Settings.CloudType == m_accountType) || (m_accountType == CloudType.Base))
                {
                    // The icon is found by using the cloud type's name as the image key; a missing
                    // key gives -1, and no icon is drawn.
                    AddItem(new AccountComboBoxItem(account), CloudStorageHelper.ImageList16.Images.IndexOfKey(account.Settings.CloudType.ToString()));
                    count++;
                }
            }

            //if only one account is available - selection should be set to 1 to avoid DropDown auto selection of "[+] Add account..." item
            if (Items.Count == 2)
            {
                SelectedIndex = 1;
            }

            // Selects the first account when there is one, else the placeholder. For example, with
            // two matching accounts the list is placeholder, A, B, and A is selected. With none,
            // only the placeholder is left at index 0. The two-item case above also ends at index
            // 1.
            SelectedIndex = count > 0 ? 1 : 0;
            this.EndUpdate();
        }

        /// <summary>
        /// Remove the select item from control
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            // Only the select placeholder is removed; the create-new row stays so it can be picked
            // from the list.
            if ((Items.Count > 0)&& (Items[0] == SelectStringItem))
            {
                RemoveItemAt(0);
            }

            base.OnDropDown(e);
        }

        /// <summary>
        /// given the nature we need to set the selected index at
        /// the end of the dropdown to avoid odd behavior
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e)
        {
            // SelectedIndex is -1 when the selected placeholder was removed on opening and nothing
            // else was chosen. The placeholder is then put back and selected.
            if (SelectedIndex < 0)
            {
                this.BeginUpdate();

                if (Items.Count == 0 || Items[0] != SelectStringItem)
                {
                    InsertItem(0, SelectStringItem, -1);
                }

                SelectedIndex = 0;
                this.EndUpdate();
            }
            else
            {
                // A choice made while the list was open was ignored by OnSelectedIndexChanged, so
                // it is raised here once; an unchanged index is then dropped by the
                // m_prevSelectedIndex check.
                OnSelectedIndexChanged(EventArgs.Empty);
            }

            base.OnDropDownClosed(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Changes made while the list is open are deferred to OnDropDownClosed.
            if (DroppedDown)
            {
                return;
            }

            // The create-new row acts as a command: it opens the add-account dialog, owned by the
            // parent form.
            if (SelectedItem == CreateNewStringItem)
            {
                AddStorageAccount connect = new AddStorageAccount();

                if (connect.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    SolleToAccountSettings newAccount = connect.AccountSettings;

                    this.BeginUpdate();
                    AddItem(new AccountComboBoxItem(newAccount), CloudStorageHelper.ImageList16.Images.IndexOfKey(newAccount.Settings.CloudType.ToString()));
                    // The new account is appended with its cloud-type icon and becomes the
                    // selection.
                    SelectedIndex = Items.Count - 1;
                    this.EndUpdate();
                }
                else
                {
                    this.BeginUpdate();
                    // On cancel, the select placeholder goes in front of the create-new row if it
                    // is missing, and is then selected. For example, the list CreateNew, A becomes
                    // Select, CreateNew, A with index 0.
                    if (Items[0] != SelectStringItem)
                    {
                        InsertItem(0, SelectStringItem, -1);
                    }

                    SelectedIndex = 0;
                    this.EndUpdate();
                }
                connect.Dispose();
                // Recorded before the base call, so a later repeat of this index is filtered out.
                m_prevSelectedIndex = SelectedIndex;
                base.OnSelectedIndexChanged(e);
                return;
            }

            // A repeat of the last raised index is dropped, for example when the list closes on
            // the row that was already selected.
            if (m_prevSelectedIndex == SelectedIndex)
            {
                return;
            }

            m_prevSelectedIndex = SelectedIndex;

            base.OnSelectedIndexChanged(e);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// DropDownList makes the box selection-only, so its text always comes from an item.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SelectAccountComboBox
            // 
            this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Describes element of SelectAccountComboBox
    /// </summary>
    [System.Reflection.Obfuscation]
    public class AccountComboBoxItem
    {
        /// <summary>
        /// Null for placeholder rows, which carry only display text.
        /// </summary>
        private SolleToAccountSettings m_accountSettings;
        private string m_displayName;

        public override string ToString()
        {
            // This text is what the owner-draw code paints for the row.
            return m_displayName;
        }

        public String AccountID
        {
            get
            {
                if (m_accountSettings != null)
                {
                    return m_accountSettings.Settings.ID;
                }

                // Placeholders report an empty ID.
                return String.Empty;
            }
        }

        public SolleToAccountSettings AccountSettings
        {
            get
            {
                return m_accountSettings;
            }
        }

        public AccountComboBoxItem(SolleToAccountSettings accountSettings)
        {
            m_accountSettings = accountSettings;
            // The name is copied once, so a later rename of the account is not shown.
            m_displayName = accountSettings.Settings.Name;
        }

        public AccountComboBoxItem(String displayName)
        {
            m_displayName = displayName;
        }
    }
}
