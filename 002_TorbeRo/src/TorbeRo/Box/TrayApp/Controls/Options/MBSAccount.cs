/*
 * An options page where the user enters a backup account email and password and picks a storage
 * destination that is fetched from the account in the background. Init and the warning link load
 * saved credentials and, when a saved destination exists, start a BackgroundWorker with an
 * AccountQuery; opening an empty drop-down starts the same fetch without a preselected
 * destination. DoWork returns either a DestinationsResult or the caught exception, and
 * RunWorkerCompleted fills the combo with DestinationItem entries and selects the saved or first
 * destination. Editing either text box clears the list and drops the current worker. Apply saves
 * the credentials, configures the account with the selected destination and raises
 * AccountSettingsChanged when the credentials differ from those recorded by Init.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Base.Components;
using TorbeRo.Box.Engine.MBSEndUser2;
using TorbeRo.Box.TrayApp.Properties;
using System.Reflection;
using TorbeRo.Base.Helpers;

namespace TorbeRo.Box.TrayApp.Controls.Options
{
    /// <summary>
    /// MBS Account control - user interface for input MBS account data
    /// </summary>
    [Obfuscation(Exclude=true)]
    public partial class MBSAccount: BaseOptions, IStorageAccountControl
    {
        #region class AccountQuery
        /// <summary>
        /// Carries credentials and an optional saved destination from the UI thread into DoWork;
        /// Guid.Empty as the destination ID means no destination should be preselected.
        /// </summary>
        private class AccountQuery
        {
            public string GetEmail()
            {
                return m_email;
            }
            public void SetEmail(string value)
            {
                m_email = value;
            }
            public string GetPassword()
            {
                return m_password;
            }
            public void SetPassword(string value)
            {
                m_password = value;
            }
            public Guid GetDestinationId()
            {
                return m_selectedDestinationID;
            }
            public void SetDestinationId(Guid value)
            {
                m_selectedDestinationID = value;
            }
            public string GetDestinationName()
            {
                return m_selectedDestinationName;
            }
            public void SetDestinationName(string value)
            {
                m_selectedDestinationName = value;
            }

            private string m_email;
            private string m_password;
            private Guid m_selectedDestinationID;
            private string m_selectedDestinationName;
        }

        #endregion

        #region class DestinationsResult
        /// <summary>
        /// DoWork's successful result: the fetched destinations plus the ID and name from the
        /// query, echoed back so the completion handler can select the saved entry or name it in a
        /// message when it is missing.
        /// </summary>
        private class DestinationsResult
        {
            #region public: properties
            public Guid GetSelectedDestinationId()
            {
                return m_selectedDestinationID;
            }
            public void SetSelectedDestinationId(Guid value)
            {
                m_selectedDestinationID = value;
            }
            public List<BackupDestination> GetDestinations()
            {
                return m_backupDestinations;
            }
            public void SetDestinations(List<BackupDestination> value)
            {
                m_backupDestinations = value;
            }
            public string GetSelectedDestinationName()
            {
                return m_selectedDestinationName;
            }
            public void SetSelectedDestinationName(string value)
            {
                m_selectedDestinationName = value;
            }
            #endregion

            #region private|data
            private List<BackupDestination> m_backupDestinations;
            private Guid m_selectedDestinationID;
            private string m_selectedDestinationName;
            #endregion
        }
        #endregion

        #region class DestinationItem
        /// <summary>
        /// Combo item wrapping a destination so the list shows its name; the BackupDestination
        /// property relies on this type to tell real entries from the plain placeholder strings.
        /// </summary>
        private class DestinationItem
        {
            public DestinationItem(BackupDestination destination)
            {
                SetDestination(destination);
            }
            public BackupDestination GetDestination()
            {
                return m_destination;
            }
            private void SetDestination(BackupDestination value)
            {
                m_destination = value;
            }
            public override string ToString()
            {
                return GetDestination().DestinationName;
            }

            private BackupDestination m_destination;
        }
        #endregion

        #region Data
        /// <summary>
        /// The current worker; set to null when the credentials change so a fresh one is created on
        /// next use and completions from the old one are ignored.
        /// </summary>
        private BackgroundWorker m_worker;
        private event EventHandler<EventArgs> AccountSettingsChangedEvent;
        private event EventHandler ProxyLinkClickedEvent;
        #endregion

        #region Public: overrided BaseOptions methods
        public MBSAccount()
        {
            // Kept true while InitializeComponent applies resources and wires the handlers, then
            // cleared.
            m_skipOnChanged = true;
            InitializeComponent();
            m_skipOnChanged = false;
        }
        /// <summary>
        /// See BaseOptions::Apply
        /// </summary>
        /// <returns></returns>
        public override bool Apply()
        {
            // While disabled, a destination load is still running, so nothing is saved;
            // m_isChanged is still reset and base.Apply still runs.
            if (Enabled)
            {
                ProductSettings.Instance.CommonOptions.MBSEmail = Email;
                ProductSettings.Instance.CommonOptions.MBSPassword = Password;
                ProductSettings.Save();

                // Credentials are saved first; settings and accounts are saved again, and
                // AppState.SaveClearText(true) is called, only when ConfigureAccount reports
                // success.
                if (AccountBackupService.ConfigureAccount(BackupDestination, Email, Password))
                {
                    ProductSettings.Save();
                    ProductSettings.AccountsSave();
                    AppState.SaveClearText(true);
                }

                // Compared with the values recorded in Init, so the event fires only when the
                // stored credentials differ from those the page was opened with.
                if (ProductSettings.Instance.CommonOptions.MBSEmail != OptionsState.OldValueEmail ||
                    ProductSettings.Instance.CommonOptions.MBSPassword != OptionsState.OldValuePassword)
                {
                    OnAccountSettingsChanged();
                }

            }

            m_isChanged = false;
            return base.Apply();
        }

        public void ProxyOptionsChanged()
        {
            // Reuses the text-change path: the destination list is cleared and any fetch
            // cancelled, so the next drop-down fetches again under the new proxy settings.
            textBox_TextChanged(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> AccountSettingsChanged
        {
            // Lock-free add: combine with the delegate read, publish only if the field still holds
            // that delegate, otherwise retry with the value CompareExchange returned.
            add
            {
                EventHandler<EventArgs> handler = AccountSettingsChangedEvent;
                EventHandler<EventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)System.Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref AccountSettingsChangedEvent, newHandler, assumed);
                } while (handler != assumed);
            }
            // Same compare-and-swap retry loop as add, using Delegate.Remove.
            remove
            {
                EventHandler<EventArgs> handler = AccountSettingsChangedEvent;
                EventHandler<EventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)System.Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref AccountSettingsChangedEvent, newHandler, assumed);
                } while (handler != assumed);
            }
        }

        public event EventHandler ProxyLinkClicked
        {
            add
            {
                ProxyLinkClickedEvent += value;
            }
            remove
            {
                ProxyLinkClickedEvent -= value;
            }
        }

        public void OnAccountSettingsChanged()
        {
            // Raises with a new EventArgs only when there is at least one subscriber.
            if (AccountSettingsChangedEvent != null)
                AccountSettingsChangedEvent(this, new EventArgs());
        }

        #endregion

        #region Private: properties
        private BackgroundWorker Worker
        {
            get
            {
                // Created lazily so that, after textBox_TextChanged drops a busy worker, the next
                // fetch gets a new instance with the same handlers and cancellation support.
                if (m_worker == null)
                {
                    m_worker = new BackgroundWorker();
                    m_worker.WorkerSupportsCancellation = true;
                    m_worker.DoWork +=
                        new DoWorkEventHandler(m_worker_DoWork);
                    m_worker.RunWorkerCompleted +=
                        new RunWorkerCompletedEventHandler(m_worker_RunWorkerCompleted);
                }
                return m_worker;
            }
        }
        /// <summary>
        /// Gets or sets user email
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Localizable(false)]
        private String Email
        {
            get 
            {
                return txtEmail.Text.Trim();
            }
            set
            {
                // Null becomes an empty string; assigning Text fires textBox_TextChanged, which
                // clears the destination list.
                txtEmail.Text = value == null ? string.Empty : value;
            }
        }
        /// <summary>
        /// Gets or sets user password
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Localizable(false)]
        private String Password
        {
            get
            {
                return txtPassword.Text;
            }
            set
            {
                txtPassword.Text = value == null ? string.Empty : value;
            }
        }

        [Browsable(false)]
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private BackupDestination BackupDestination
        {
            get
            {
                // Yields null on an empty list, on no selection, or when the selected item is a
                // placeholder string such as the loading text, since the as-cast gives null for
                // anything but DestinationItem.
                if (cmbDestination.Items.Count < 1)
                {
                    return null;
                }

                if (cmbDestination.SelectedItem == null)
                {
                    return null;
                }

                DestinationItem destination = cmbDestination.SelectedItem as DestinationItem;
                if (destination == null)
                {
                    return null;
                }

                return destination.GetDestination();
            }
        }

        public override bool IsValid
        {
            get
            {
                // Checks run in order and stop at the first failure, recording the message and the
                // control to focus.
                m_isValid = true;

                // check if Email has been specified
                if (String.IsNullOrEmpty(Email))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strEmailIsNotSpecified;
                    m_invalidControl = txtEmail;
                    return m_isValid;
                }
                if (!System.Text.RegularExpressions.Regex.IsMatch(Email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strEmailAddressIsNotValid;
                    m_invalidControl = txtEmail;
                    return m_isValid;
                }
                // check if Password has been specified
                if (String.IsNullOrEmpty(Password))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strPasswordCannotBeEmpty;
                    m_invalidControl = txtPassword;
                    return m_isValid;
                }

                // check if destination has been specified
                if (BackupDestination == null)
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strDestinationIsNotSpecified;
                    m_invalidControl = cmbDestination;
                    return m_isValid;
                }
                return m_isValid;
            }
        }

        #endregion

        #region Public
        /// <summary>
        /// See BaseOptions::Init
        /// </summary>
        public override void Init()
        {
            // Stays true while the saved values are loaded and, when a fetch starts, until
            // RunWorkerCompleted re-enables the control.
            m_skipOnChanged = true;
            base.Init();
            // defaults
            Email = ProductSettings.Instance.CommonOptions.MBSEmail;
            Password = ProductSettings.Instance.CommonOptions.MBSPassword;
            OptionsState.OldValueEmail = ProductSettings.Instance.CommonOptions.MBSEmail;
            OptionsState.OldValuePassword = ProductSettings.Instance.CommonOptions.MBSPassword;
            if (ProductSettings.RegisteredAccounts.CBSettingsCollection.Count > 0)
            {
                // Only the first registered account's destination is used for preselection.
                SolleToAccountSettings settings = ProductSettings.RegisteredAccounts.CBSettingsCollection[0];
                if (settings.DestinationID != Guid.Empty)
                {
                    AccountQuery query = new AccountQuery();
                    query.SetEmail(Email);
                    query.SetPassword(Password);
                    query.SetDestinationId(settings.DestinationID);
                    query.SetDestinationName(settings.DestinationName);
                    cmbDestination.Items.Clear();
                    // A placeholder string is shown and selected while loading; the control is
                    // disabled so it cannot be edited until the worker finishes.
                    this.cmbDestination.Items.Add(Resources.strLoading);
                    this.cmbDestination.SelectedIndex = 0;
                    Enabled = false;
                    Worker.RunWorkerAsync(query);
                }
                else
                    m_skipOnChanged = false;
            }
            else
                m_skipOnChanged = false;
        }
        #endregion

        #region Private: event handlers
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // The destination list belongs to the old credentials, so it is discarded on any edit.
            cmbDestination.Items.Clear();

            if (Worker.IsBusy)
            {
                // CancelAsync only sets a flag and DoWork keeps running; nulling m_worker makes
                // its completion fail the sender check and be ignored.
                Worker.CancelAsync();
                m_worker = null;
            }

            // The destination combo is usable only when both the email and the password are
            // non-empty.
            cmbDestination.Enabled = !string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Password);

            OnChanged();
        }

        private void cmbDestination_DropDown(object sender, EventArgs e)
        {
            // Fetches only when the list is empty; the placeholder added below keeps repeated
            // drop-downs from starting a second fetch.
            if (cmbDestination.Items.Count != 0)
                return;

            this.cmbDestination.Items.Add(Resources.strRetrievingData);
            // No destination ID is set, so the completion selects the first fetched destination.
            AccountQuery accountInfo = new AccountQuery();
            accountInfo.SetEmail(Email);
            accountInfo.SetPassword(Password);

            Worker.RunWorkerAsync(accountInfo);
        }

        private void m_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var bgWorker = (BackgroundWorker)sender;
            var argument = (AccountQuery)e.Argument;
            try
            {
                Exception exception;
                // An exception reported through the out parameter is thrown into the catch below
                // so it is logged and returned like any other failure.
                FirstRunCheck.EnsureMBSEndUserAccessUrlObtained(argument.GetEmail(), argument.GetPassword(), out exception);
                if (exception != null)
                    throw exception;

                DestinationsResult result = new DestinationsResult();
                result.SetDestinations(AccountBackupService.GetStorageDestinations(argument.GetEmail(), argument.GetPassword()));
                result.SetSelectedDestinationId(argument.GetDestinationId());
                result.SetSelectedDestinationName(argument.GetDestinationName());
                e.Result = result;
            }
            catch (Exception ex)
            {
                LogFacade.LogError("Error on getting destinations", ex);
                // Failures are handed back as the result rather than rethrown; the completion
                // handler tells them apart by type.
                e.Result = ex;
            }
            // Cancellation is checked only after the work finishes; with Cancel set, the
            // completion handler skips the result and clears the list.
            if (bgWorker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        private void m_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Ignores completions from a worker dropped by textBox_TextChanged.
            if (sender != m_worker)
                return;
            if (!e.Cancelled)
            {
                if (e.Result is Exception)
                {
                    MessageBox.Show(this, ((Exception)e.Result).Message, FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Clearing after an error leaves the list empty, so the next drop-down
                    // retries.
                    cmbDestination.Items.Clear();
                }
                else if (e.Result is DestinationsResult)
                {
                    cmbDestination.Items.Clear();
                    DestinationsResult result = e.Result as DestinationsResult;
                    // Start at 0 when no destination was requested, selecting the first item;
                    // otherwise -1 until a matching ID is found.
                    int index = result.GetSelectedDestinationId() == Guid.Empty ? 0 : -1;
                    foreach (BackupDestination destination in result.GetDestinations())
                    {
                        int itemIndex = cmbDestination.Items.Add(new DestinationItem(destination));
                        if (destination.DestinationID == result.GetSelectedDestinationId())
                        {
                            index = itemIndex;
                        }
                    }
                    // A requested destination absent from the fetched list is reported by name and
                    // left unselected; for example, saved ID X with fetched IDs Y and Z leaves
                    // index at -1.
                    if (result.GetSelectedDestinationId() != Guid.Empty && index == -1)
                    {
                        MessageBox.Show(this, string.Format(Resources.strDestinationIsNotAccessible, result.GetSelectedDestinationName() ?? string.Empty), FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    // The count check covers the empty-list case where index stayed 0.
                    if (cmbDestination.Items.Count > 0 && index != -1)
                    {
                        cmbDestination.SelectedIndex = index;
                    }
                    // Called directly so the limit warning and OnChanged follow the new list even
                    // when the selection did not change.
                    cmbDestination_SelectedIndexChanged(this, EventArgs.Empty);
                }
            }
            else
            {
                cmbDestination.Items.Clear();
            }
            // A disabled control means the fetch came from Init or the warning link, so the
            // control is re-enabled and m_skipOnChanged cleared; a drop-down fetch reports a
            // change instead.
            if (!Enabled)
            {
                Enabled = true;
                m_skipOnChanged = false;
            }
            else
                OnChanged();
        }

        private void lnkProxySettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Forwards the link click to ProxyLinkClicked subscribers with this control as sender.
            if (ProxyLinkClickedEvent != null)
                ProxyLinkClickedEvent(this, EventArgs.Empty);
        }

        private void warningPromptLimit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Reverts the fields to the saved credentials and destination, following the same
            // steps as Init but without base.Init and without updating the recorded old values.
            m_skipOnChanged = true;
            Email = ProductSettings.Instance.CommonOptions.MBSEmail;
            Password = ProductSettings.Instance.CommonOptions.MBSPassword;
            if (ProductSettings.RegisteredAccounts.CBSettingsCollection.Count > 0)
            {
                SolleToAccountSettings settings = ProductSettings.RegisteredAccounts.CBSettingsCollection[0];
                if (settings.DestinationID != Guid.Empty)
                {
                    AccountQuery query = new AccountQuery();
                    query.SetEmail(Email);
                    query.SetPassword(Password);
                    query.SetDestinationId(settings.DestinationID);
                    query.SetDestinationName(settings.DestinationName);
                    cmbDestination.Items.Clear();
                    cmbDestination.Items.Add(Resources.strLoading);
                    cmbDestination.SelectedIndex = 0;
                    Enabled = false;
                    Worker.RunWorkerAsync(query);
                }
                else
                    m_skipOnChanged = false;
            }
            else
                m_skipOnChanged = false;
        }
        #endregion

        #region IStorageControl Members

        Padding IStorageAccountControl.Padding
        {
            // Maps the interface's Padding onto the control's own Padding.
            get { return this.Padding; }
            set { this.Padding = value; }
        }

        #endregion

        private void cmbDestination_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (BackupDestination != null)
            {
                // Remaining space at or below zero shows the warning: SpaceLimit 100 with
                // UsedSpace 100 gives 0 and shows it, 100 and 60 gives 40 and hides it; with no
                // destination selected the visibility is left unchanged.
                bool showLimitWarning = (BackupDestination.SpaceLimit - BackupDestination.UsedSpace) <= 0;
                if (showLimitWarning)
                {
                    string warning = string.Format(Resources.strYou_have_exceeded_the_limit_Upload_is_not_available_a, AppState.FormatSizeString(BackupDestination.SpaceLimit));
                    string upgrade = Resources.strYou_have_exceeded_the_limit_Upload_is_not_available_b;
                    string later = Resources.strYou_have_exceeded_the_limit_Upload_is_not_available_c;
                    // The link covers the upgrade text, which follows the warning and one space: a
                    // 40-character warning puts the link at index 41 for upgrade.Length
                    // characters.
                    int linkStart = warning.Length + 1;
                    int linkLength = upgrade.Length;
                    warningPromptLimit.WarningLinkArea = new LinkArea(linkStart, linkLength);
                    warningPromptLimit.WarningText = warning + " " + upgrade + " " + later;
                }
                warningPromptLimit.Visible = showLimitWarning;
            }
            OnChanged();
        }

    }
}
