/*
 * Runs a Windows Forms tray application: it builds the notify icon and its context menu, owns the
 * sync engine, and keeps one current tray mode in _tray out of a set of lazily created mode
 * objects. Status changes follow one path: SyncService refreshes AppState2, SwitchSyncStatus maps
 * the resulting status to a mode, the stored sync type, the pause or resume menu entry, tooltip
 * and icon, and ProcessStatus switches the mode through the hidden form. Engine events are
 * marshalled to the hidden form's thread, mostly as SyncTask objects that carry a message and the
 * mode current when they were built. The options, about, diagnostic, unregistered and activation
 * windows are each held in a field that stays non-null while open, so a second request activates
 * the existing window instead of opening another.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Dialogs;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Shared.Dialogs.Activation;
using Action = System.Action;
using Messages = Localization.Messages;

public class TrayApplicationContext : ApplicationContext
{
	/// <summary>
	/// Signature of SetState, so ProcessStatus can pass it to Control.Invoke together with an
	/// argument array.
	/// </summary>
	public delegate void StateHandler(TrayModeBase mode);
	/// <summary>
	/// Signature of ApplySyncType, so SyncAsync can run it through the delegate's BeginInvoke.
	/// </summary>
	private delegate void ManualAutoHandler(ManualAuto syncType);

	/// <summary>
	/// The three licensing items below start hidden in InitializeSystemTray; only RegistrationItem
	/// is changed in this class, hidden again after a successful ActivateProduct.
	/// </summary>
	internal NotifyIcon TrayIcon;
	internal AnimatedTrayIcon TrayIconHelper;
	internal ContextMenuStrip TrayMenu;
	private ToolStripMenuItem _mnuSync;
	private ToolStripMenuItem _mnuSyncFoldersParent;
	private ToolStripMenuItem _mnuSyncFolder;
	internal ToolStripMenuItem ActivationItem;
	internal ToolStripMenuItem RegistrationItem;
	internal ToolStripMenuItem ReleaseLicenseItem;

	/// <summary>
	/// Never shown. It is the marshalling target for every UI-thread call in this class and the
	/// owner of its message boxes and error dialogs.
	/// </summary>
	private readonly Form _ioNotifyingForm;
	private OptionsDialog _optionsDialog;
	private Diagnostic _diagnosticDialog;
	private About _aboutDialog;
	internal UnregisteredForm UnregisteredWindow;
	internal SelectActivation ActivationWindow;
	/// <summary>
	/// Non-null while a maintenance source is live; ShowMaintenanceDialog does nothing more until
	/// MaintenanceSource_OnClosed clears it.
	/// </summary>
	private ObservableSource _maintenanceSource;

	/// <summary>
	/// Set in the constructor and cleared by ShowMaintenanceDialog.
	/// </summary>
	internal bool IsFirstRun;
	/// <summary>
	/// True when the constructor finds no registered account or no pair; ShowFirstRunOptions clears
	/// it.
	/// </summary>
	internal bool NeedsSetup;
	/// <summary>
	/// ReleaseProduct clears this before asking and sets it again whenever the release is declined
	/// or fails.
	/// </summary>
	internal bool IsReleasePending;

	/// <summary>
	/// The current tray mode. It starts as a CompactViewMode and afterwards changes only in
	/// SetState.
	/// </summary>
	private TrayModeBase _tray;
	/// <summary>
	/// Backing fields for the lazy mode properties. Each mode is built once and reused, which lets
	/// SetState detect "already in this mode" by reference.
	/// </summary>
	private MainViewMode _mainView;
	private PausedTrayMode _paused;
	private ConnectedTrayMode _connected;
	private TrialTrayMode _trial;
	private SyncingTrayMode _syncing;
	private DisconnectedTrayMode _disconnected;

	private StateHandler _status;
	private AppState _syncProcessing;

	/// <summary>
	/// Taken only by SetState, so a mode change and the Enter that follows it happen as one step.
	/// </summary>
	private volatile object _synLock = new object();

	public Form GetHiddenForm()
	{
		return _ioNotifyingForm;
	}

	private MainViewMode MainView
	{
		get { return _mainView ?? (_mainView = new MainViewMode(this)); }
	}

	private PausedTrayMode Paused
	{
		get { return _paused ?? (_paused = new PausedTrayMode(this)); }
	}

	private ConnectedTrayMode Connected
	{
		get { return _connected ?? (_connected = new ConnectedTrayMode(this)); }
	}

	private TrialTrayMode Trial
	{
		get { return _trial ?? (_trial = new TrialTrayMode(this)); }
	}

	private SyncingTrayMode Syncing
	{
		get { return _syncing ?? (_syncing = new SyncingTrayMode(this)); }
	}

	private DisconnectedTrayMode Disconnected
	{
		get { return _disconnected ?? (_disconnected = new DisconnectedTrayMode(this)); }
	}

	/// <summary>
	/// Makes mode current and calls its Enter. A request for the current mode is ignored, except
	/// for Paused, which runs Enter again each time. The current mode can refuse the change: when
	/// CanLeave returns false nothing changes and _tray stays as it was. For example, with _tray ==
	/// Connected a call with Connected returns at once, while with _tray == Paused a call with
	/// Paused enters Paused again.
	/// </summary>
	public void SetState(TrayModeBase mode)
	{
		lock (_synLock)
		{
			if (_tray == mode && _tray != Paused)
			{
				return;
			}
			if ((_tray != null) && (!_tray.CanLeave()))
			{
				return;
			}
			_tray = mode;

			_tray.Enter();
		}
	}

	/// <summary>
	/// Control.Invoke is synchronous, so when this returns SetState has finished on the hidden
	/// form's thread and _tray already holds the new mode, unless the old mode refused to leave.
	/// Callers rely on this when they call _tray.UpdateIcon right after.
	/// </summary>
	void ProcessStatus(TrayModeBase mode)
	{
		_status = new StateHandler(SetState);
		_ioNotifyingForm.Invoke(_status, new object[] { mode });
	}

	/// <summary>
	/// About dialog reports a pro activation: show the Connected mode, then recompute the whole
	/// status.
	/// </summary>
	private void ProlnkComplete(object sender, EventArgs e)
	{
		ProcessStatus(Connected);
		SyncService();
	}

	/// <summary>
	/// About dialog reports a free registration. Same steps as the first half of SyncService, but
	/// the options dialog is not opened for stopped statuses.
	/// </summary>
	private void FreeLnkComplete(object sender, EventArgs e)
	{
		AppState2.Refresh(AuthMode.Silent);
		SwitchSyncStatus();
		AppState2.PreviousStatus = AppState2.Status;
	}

	/// <summary>
	/// Order matters. _tray gets a mode before anything can route through it, and the hidden form's
	/// handle must exist before the ProcessStatus call at the end. Setup is needed when there are
	/// no registered accounts or no pairs, and the start-up status is recorded as Starting before
	/// the first refresh.
	/// </summary>
	public TrayApplicationContext()
	{
		_tray = new CompactViewMode(this);

		InitializeSystemTray();

		_ioNotifyingForm = new Form { Visible = false, Icon = Resources.TordaFenBox, TopMost = true};
														   
		// Reading Handle creates the window handle. Control.Invoke in ProcessStatus throws while a
		// control has no handle.
		IntPtr temp = _ioNotifyingForm.Handle;

		IsFirstRun = true;

		if (ProductSettings.RegisteredAccounts.CBSettingsCollection.Count < 1
			|| ProductSettings.Instance.PairSettings.Count < 1)
		{
			NeedsSetup = true;
		}

		AppState2.PreviousStatus = AppStatus.Starting;
		ProcessStatus(Syncing);
		SyncService();
	}

	/// <summary>
	/// The four Open* helpers are Action targets used when sync completes; each picks an options
	/// page for a trouble tab.
	/// </summary>
	public void OpenGeneralOptions()
	{
		ShowOptionsDialog(OptionsDialog.Page.Status);
	}

	public void OpenScheduleOptions()
	{
		ShowOptionsDialog(OptionsDialog.Page.Account);
	}

	/// <summary>
	/// Same page as OpenDefaultOptions.
	/// </summary>
	public void OpenPairOptions()
	{
		ShowOptionsDialog(OptionsDialog.Page.NoPage);
	}

	public void OpenDefaultOptions()
	{
		ShowOptionsDialog(OptionsDialog.Page.NoPage);
	}

	/// <summary>
	/// Only one options dialog exists at a time. When one is open it is only activated and the
	/// requested page is ignored. The Closed handler clears the field so the next call creates a
	/// new dialog.
	/// </summary>
	public void ShowOptionsDialog(OptionsDialog.Page page = OptionsDialog.Page.NoPage)
	{
		if (_optionsDialog != null)
		{
			_optionsDialog.Activate();
			return;
		}

		_optionsDialog = new OptionsDialog {ShowInTaskbar = true};
		_optionsDialog.SelectPage(page);
		_optionsDialog.Show();
		_optionsDialog.Closed += OptionsDialog_OnClosed;
		_optionsDialog.CredosHasBeenChanged += _optionsDialog_CredosHasBeenChanged;
	}

	/// <summary>
	/// Changed credentials lead to the Connected mode and a full status recomputation.
	/// </summary>
	void _optionsDialog_CredosHasBeenChanged(object source, EventArgs args)
	{
		ProcessStatus(Connected);
		SyncService();
	}

	internal void ShowFirstRunOptions()
	{
		NeedsSetup = false;

		// No pairs yet leads to the Hybrid page; otherwise the Storage page.
		var selectedPage = ProductSettings.Instance.PairSettings.Count < 1 ? OptionsDialog.Page.Hybrid : OptionsDialog.Page.Storage;
		ShowOptionsDialog(selectedPage);
	}

	/// <summary>
	/// Builds the engine once; later calls return at once unless forceInit is true, in which case a
	/// new AppState is created and subscribed to.
	/// </summary>
	internal void InitializeSyncEngine(bool forceInit = false)
	{
		if (_syncProcessing != null && forceInit == false)
			return;

		_syncProcessing = new AppState(ProductSettings.Instance, ProductSettings.RegisteredAccounts);
		_syncProcessing.SynchronizationStartedEvent += _syncProcessing_SynchronizationStartedEvent;
		_syncProcessing.SynchronizationSummaryEvent += _syncProcessing_SynchronizationSummaryEvent;
		_syncProcessing.SynchronizationProgressEvent += _syncProcessing_SynchronizationProgressEvent;
		_syncProcessing.SynchronizationCompletedEvent += _syncProcessing_SynchronizationCompletedEvent;
		_syncProcessing.LicenseExpired += _syncProcessing_LicenseExpired;
		_syncProcessing.StatusEnabled += _syncProcessing_StatusEnabled;
		_syncProcessing.PauseRequested += _syncProcessing_PauseRequested;
	}

	/// <summary>
	/// The engine handlers below do not touch controls directly; each posts its work through
	/// UiHelpers.InvokeOnUiThread with the hidden form.
	/// </summary>
	void _syncProcessing_PauseRequested(object sender, EventArgs e)
	{
		UiHelpers.InvokeOnUiThread(_ioNotifyingForm, new Action(TogglePauseResume));
	}

	/// <summary>
	/// Stops the tray animation after its current cycle and reapplies the status. When balloons are
	/// on in the performance options, it then opens the options page for
	/// AppState.CurrentTroubleTab: General leads to Status, Schedule to Account, and Pairs and
	/// Storage to no specific page. A trouble tab outside these four opens nothing.
	/// </summary>
	void _syncProcessing_SynchronizationCompletedEvent(object sender, EventArgs args)
	{
		var syncDoneItem = new SyncTask(Messages.EmptyText(), _tray, this, true);
		var syncDone = new Action(syncDoneItem.HideActivity);
		UiHelpers.InvokeOnUiThread(_ioNotifyingForm, syncDone);

		UiHelpers.InvokeOnUiThread(_ioNotifyingForm, new Action(SwitchSyncStatus));

		if (ProductSettings.Instance.CommonOptions.Performance.ShowBalloon)
		{
			switch (AppState.CurrentTroubleTab)
			{
				case TroubleTab.General:
					UiHelpers.InvokeOnUiThread(_ioNotifyingForm, new Action(OpenGeneralOptions));
					return;
				case TroubleTab.Schedule:
					UiHelpers.InvokeOnUiThread(_ioNotifyingForm, new Action(OpenScheduleOptions));
					return;
				case TroubleTab.Pairs:
					UiHelpers.InvokeOnUiThread(_ioNotifyingForm, new Action(OpenPairOptions));
					return;
				case TroubleTab.Storage:
					UiHelpers.InvokeOnUiThread(_ioNotifyingForm, new Action(OpenDefaultOptions));
					return;
			}
		}
	}

	void _syncProcessing_StatusEnabled(object sender, EventArgs e)
	{
		UiHelpers.InvokeOnUiThread(_ioNotifyingForm, new Action(SwitchSyncStatus));
	}

	/// <summary>
	/// An expired license brings up the unregistered form in the same way as the activation menu
	/// item.
	/// </summary>
	void _syncProcessing_LicenseExpired(object sender, EventArgs e)
	{
		UiHelpers.InvokeOnUiThread(_ioNotifyingForm, () => ShowUnregisteredForm(UnregisteredReason.UserRequested));
	}

	/// <summary>
	/// Starts the tray icon animation; HideActivity or MakeErrorAction stop it later.
	/// </summary>
	private void _syncProcessing_SynchronizationStartedEvent(object source, EventArgs args)
	{
		var syncStartItem = new SyncTask(Messages.EmptyText(), _tray, this, true);
		var syncStart = new Action(syncStartItem.ShowActivity);
		UiHelpers.InvokeOnUiThread(_ioNotifyingForm, syncStart);
	}

	/// <summary>
	/// Three outcomes. With faults, the tooltip shows the action and fault counts and CompleteSync
	/// follows, which may show a balloon. With no faults and a message that differs from
	/// Messages.EmptyText(), only the tooltip is updated. Otherwise neither happens. In every case
	/// the animation is stopped and the icon refreshed. For example, Actions 12 and Faults 3 format
	/// the errors text with 12 and 3. The task counts as critical only when ActionType is
	/// A8FilesSent.
	/// </summary>
	void _syncProcessing_SynchronizationSummaryEvent(object source, SyncActionEventArgs syncConfigArgs)
	{
		string info;
		int actions = syncConfigArgs.Details.Actions;
		int faults = syncConfigArgs.Details.Faults;
		if (faults > 0)
		{
			info = String.Format(Messages.SyncCompletedWithErrorsFormat(), actions, faults);
			LogFacade.LogInfoFormat(Messages.SyncCompletedLogTitle(), info);
			
			var syncSendItem = new SyncTask(info, _tray, this, SyncActionType.A8FilesSent == syncConfigArgs.Details.ActionType);
			var sync = new Action(syncSendItem.ReportStatus);
			UiHelpers.InvokeOnUiThread(_ioNotifyingForm, sync);

			var syncDone = new Action(syncSendItem.CompleteSync);
			UiHelpers.InvokeOnUiThread(_ioNotifyingForm, syncDone);
		}
		else if (syncConfigArgs.Details.Message != Messages.EmptyText())
		{
			info = String.Format(Messages.SyncCompletedMessageFormat(), syncConfigArgs.Details.Message);
			LogFacade.LogInfoFormat(Messages.SyncCompletedLogTitle(), info);

			var messageItem = new SyncTask(info, _tray, this, SyncActionType.A8FilesSent == syncConfigArgs.Details.ActionType);
			var sync = new Action(messageItem.ReportStatus);
			UiHelpers.InvokeOnUiThread(_ioNotifyingForm, sync);
		}

		var hideItem = new SyncTask(Messages.EmptyText(), _tray, this, true);
		var hideActivity = new Action(hideItem.HideActivity);
		UiHelpers.InvokeOnUiThread(_ioNotifyingForm, hideActivity);

		// Runs through the hidden form and uses whatever mode _tray holds at that moment.
		UiHelpers.InvokeOnUiThread(_ioNotifyingForm, () => _tray.UpdateIcon());
	}

	/// <summary>
	/// Reached through SyncTask.CompleteSync, with includeError taken from the task's IsCritical.
	/// The icon is refreshed only when AppState reports no trouble.
	/// </summary>
	private void MakeErrorAction(bool includeError, string info)
	{
		TrayIconHelper.StopAfterCycle();

		if (includeError)
		{
			AddErrorMenuItem(info);
		}

		if (!AppState.HasTrouble)
		{
			var refreshItem = new SyncTask(Messages.EmptyText(), _tray, this, true);
			var sync = new Action(refreshItem.RefreshState);
			UiHelpers.InvokeOnUiThread(_ioNotifyingForm, sync);
		}
	}

	/// <summary>
	/// Progress reports are shown only when faults are present; progress without faults changes
	/// nothing here.
	/// </summary>
	private void _syncProcessing_SynchronizationProgressEvent(object source, SyncActionEventArgs args)
	{
		int actions = args.Details.Actions;
		int faults = args.Details.Faults;
		if (faults > 0)
		{
			string info = String.Format(Messages.SyncProgressErrorsFormat(), actions, faults);
			var progressItem = new SyncTask(info, _tray, this, SyncActionType.A8FilesSent == args.Details.ActionType);
			var sync = new Action(progressItem.ReportStatus);
			UiHelpers.InvokeOnUiThread(_ioNotifyingForm, sync);
		}
	}

	/// <summary>
	/// Does nothing unless the balloon feature flag is on. An empty AppState.ToolTipText adds the
	/// hint text and the Info icon; any tooltip text adds the details text and the Warning icon.
	/// The 5000 passed to ShowBalloonTip is the timeout in milliseconds.
	/// </summary>
	void AddErrorMenuItem(string text)
	{
		if (!FeatureFlags.ShowBalloons())
			return;

		string toolTipText = AppState.ToolTipText;
		bool toolTipNull = string.IsNullOrEmpty(toolTipText);
		string fullInfo = Messages.EmptyText();
		fullInfo = text + (toolTipNull ? Messages.BalloonHintText() : Messages.BalloonDetailsText());
		var messageType = (toolTipNull ? ToolTipIcon.Info : ToolTipIcon.Warning);

		TrayIcon.ShowBalloonTip(5000, ProductSettings.ProductName, fullInfo, messageType);
	}

	/// <summary>
	/// Shown modally, so the code below runs only after the form has closed and
	/// UnregisteredForm_OnFormClosed has cleared the field. Afterwards the status is recomputed
	/// when the result is OK or Yes, or when reason is None whatever the result. A cancelled form
	/// opened with UserRequested therefore changes nothing.
	/// </summary>
	private void ShowUnregisteredForm(UnregisteredReason reason)
	{
		if (UnregisteredWindow != null)
		{
			UnregisteredWindow.Activate();
			return;
		}

		UnregisteredWindow = new UnregisteredForm();
		UnregisteredWindow.FormClosed += UnregisteredForm_OnFormClosed;
		UnregisteredWindow.Load += UnregisteredForm_OnLoad;
		Disconnected.IsDisabled = true;
		UnregisteredWindow.Exception = null;

		var result = UnregisteredWindow.ShowDialog();
		if (result != DialogResult.OK && result != DialogResult.Yes && reason != UnregisteredReason.None)
		{
			return;
		}

		ProcessStatus(Connected);
		SyncService();
	}

	/// <summary>
	/// Modal registration dialog. Only an OK result hides the registration menu item and recomputes
	/// the status.
	/// </summary>
	void ActivateProduct()
	{
		if (ActivationWindow != null)
		{
			ActivationWindow.Activate();
			return;
		}
		ActivationWindow = new SelectActivation();
		ActivationWindow = UiHelpers.CreateFreeRegistrationDialog();

		ActivationWindow.FormClosed += ActivationForm_OnFormClosed;
		ActivationWindow.Load += ActivationForm_OnLoad;
		
		if (ActivationWindow.ShowDialog() == DialogResult.OK)
		{
			RegistrationItem.Visible = false;
			SyncService();
		}
	}

	/// <summary>
	/// Appends AppState.ToolTipText on a new line when there is any. For example, text "Synced" and
	/// tooltip "Check account" give those two strings on two lines. With empty text,
	/// Messages.EmptyText() is used as the separator instead of a newline, and with no tooltip text
	/// the input comes back unchanged.
	/// </summary>
	private string InformText(string text)
	{
		string separator = string.IsNullOrEmpty(text) ? Messages.EmptyText() : Environment.NewLine;
		if (string.IsNullOrEmpty(AppState.ToolTipText))
		{
			return text;
		}
		return text + separator + AppState.ToolTipText;
	}

	/// <summary>
	/// Fire-and-forget: ApplySyncType runs on a thread-pool thread and the callback only calls
	/// EndInvoke. The caller does not wait for the engine to apply the type.
	/// </summary>
	private void SyncAsync(ManualAuto syncType)
	{
		var invoker = new ManualAutoHandler(ApplySyncType);
		invoker.BeginInvoke(syncType, result => invoker.EndInvoke(result), null);
	}

	/// <summary>
	/// Status to mode mapping: Running and Stopped lead to MainView, the Trial statuses to Trial,
	/// the Warning statuses to Paused, and NotConfigured, LicenseExpired, Unregistered and
	/// LicenseReleased to Connected. Running statuses store Automatic and show Pause; paused ones
	/// store Manual and show Resume; stopped-like ones apply Manual to the engine without changing
	/// the stored type, and show the enable item. Any other status, such as Starting, changes
	/// nothing.
	/// </summary>
	void SwitchSyncStatus()
	{
		switch (AppState2.Status)
		{
			case AppStatus.Running:
				ProcessStatus(MainView);
				ProductSettings.Instance.CommonOptions.SyncType = ManualAuto.Automatic;
				SyncAsync(ManualAuto.Automatic);
				_tray.UpdateIcon();
				// A trouble message takes the place of the status text, and no notification is
				// shown.
				if (AppState.HasTrouble)
				{
					_tray.UpdateTooltip(InformText(AppState.TroubleMessage));
				}
				else
				{
					_tray.UpdateTooltip(InformText(AppState2.StatusText));
					AppState2.ShowNotification(this);
				}
				_mnuSync.Image = Resources.pause16;
				_mnuSync.Text = Resources.strPauseSyncMenuItem;
				return;

			case AppStatus.Paused:
				ProcessStatus(MainView);
				ProductSettings.Instance.CommonOptions.SyncType = ManualAuto.Manual;
				SyncAsync(ManualAuto.Manual);
				_mnuSync.Image = Resources.play16;
				_mnuSync.Text = Resources.strResumeSyncMenuItem;
				_tray.UpdateIcon();
				_tray.UpdateTooltip(InformText(AppState2.StatusText));
				return;

			case AppStatus.TrialRunning:
				ProcessStatus(Trial);
				ProductSettings.Instance.CommonOptions.SyncType = ManualAuto.Automatic;
				SyncAsync(ManualAuto.Automatic);
				_tray.UpdateIcon();
				if (AppState.HasTrouble)
				{
					_tray.UpdateTooltip(InformText(AppState.TroubleMessage));
				}
				else
				{
					_tray.UpdateTooltip(InformText(AppState2.StatusText));
					AppState2.ShowNotification(this);
				}
				_mnuSync.Image = Resources.pause16;
				_mnuSync.Text = Resources.strPauseSyncMenuItem;
				return;

			case AppStatus.TrialPaused:
				ProcessStatus(Trial);
				ProductSettings.Instance.CommonOptions.SyncType = ManualAuto.Manual;
				SyncAsync(ManualAuto.Manual);
				_mnuSync.Text = Resources.strResumeSyncMenuItem;
				_mnuSync.Image = Resources.play16;
				_tray.UpdateIcon();
				_tray.UpdateTooltip(InformText(AppState2.StatusText));
				return;

			case AppStatus.WarningRunning:
				ProcessStatus(Paused);
				ProductSettings.Instance.CommonOptions.SyncType = ManualAuto.Automatic;
				SyncAsync(ManualAuto.Automatic);
				_tray.UpdateIcon();
				if (AppState.HasTrouble)
				{
					_tray.UpdateTooltip(InformText(AppState.TroubleMessage));
				}
				else
				{
					_tray.UpdateTooltip(InformText(AppState2.StatusText));
					AppState2.ShowNotification(this);
				}
				_mnuSync.Image = Resources.pause16;
				_mnuSync.Text = Resources.strPauseSyncMenuItem;
				return;

			case AppStatus.WarningPaused:
				ProcessStatus(Paused);
				ProductSettings.Instance.CommonOptions.SyncType = ManualAuto.Manual;
				SyncAsync(ManualAuto.Manual);
				_mnuSync.Image = Resources.play16;
				_mnuSync.Text = Resources.strResumeSyncMenuItem;
				_tray.UpdateIcon();
				_tray.UpdateTooltip(InformText(AppState2.StatusText));
				return;

			case AppStatus.NotConfigured:
				ProcessStatus(Connected);
				SyncAsync(ManualAuto.Manual);
				_mnuSync.Text = Resources.strEnableSyncMenuItem;
				_mnuSync.Image = Resources.stopped16;
				LogFacade.LogNotice(AppState2.StatusText);
				_tray.UpdateIcon();
				_tray.UpdateTooltip(InformText(AppState2.StatusText));
				return;

			case AppStatus.TrialStopped:
				ProcessStatus(Trial);
				SyncAsync(ManualAuto.Manual);
				_mnuSync.Text = Resources.strEnableSyncMenuItem;
				_mnuSync.Image = Resources.stopped16;
				LogFacade.LogNotice(AppState2.StatusText);
				_tray.UpdateIcon();
				_tray.UpdateTooltip(InformText(AppState2.StatusText));
				return;

			case AppStatus.Stopped:
				ProcessStatus(MainView);
				SyncAsync(ManualAuto.Manual);
				_mnuSync.Text = Resources.strEnableSyncMenuItem;
				_mnuSync.Image = Resources.stopped16;
				LogFacade.LogNotice(AppState2.StatusText);
				_tray.UpdateIcon();
				_tray.UpdateTooltip(InformText(AppState2.StatusText));
				return;

			case AppStatus.WarningStopped:
				ProcessStatus(Paused);
				SyncAsync(ManualAuto.Manual);
				_mnuSync.Text = Resources.strEnableSyncMenuItem;
				_mnuSync.Image = Resources.stopped16;
				LogFacade.LogNotice(AppState2.StatusText);
				_tray.UpdateIcon();
				_tray.UpdateTooltip(InformText(AppState2.StatusText));
				return;

			case AppStatus.LicenseExpired:
				ProcessStatus(Connected);
				SyncAsync(ManualAuto.Manual);
				_mnuSync.Text = Resources.strEnableSyncMenuItem;
				_mnuSync.Image = Resources.stopped16;
				LogFacade.LogNotice(AppState2.StatusText);
				_tray.UpdateIcon();
				_tray.UpdateTooltip(InformText(AppState2.StatusText));
				return;

			case AppStatus.Unregistered:
				ProcessStatus(Connected);
				SyncAsync(ManualAuto.Manual);
				_mnuSync.Text = Resources.strEnableSyncMenuItem;
				LogFacade.LogNotice(AppState2.StatusText);
				_mnuSync.Image = Resources.stopped16;
				_tray.UpdateIcon();
				_tray.UpdateTooltip(InformText(AppState2.StatusText));
				return;

			case AppStatus.LicenseReleased:
				ProcessStatus(Connected);
				SyncAsync(ManualAuto.Manual);
				_mnuSync.Text = Resources.strEnableSyncMenuItem;
				LogFacade.LogNotice(Messages.LicenseReleasedLog());
				_mnuSync.Image = Resources.stopped16;
				_tray.UpdateIcon();
				_tray.UpdateTooltip(InformText(AppState2.StatusText));
				return;
		}
	}

	/// <summary>
	/// Refreshes the status silently, applies it, and records it as PreviousStatus for the next
	/// comparison. For the four stopped-like statuses it then opens the options dialog so the user
	/// can set things up.
	/// </summary>
	void SyncService()
	{
		AppState2.Refresh(AuthMode.Silent);
		SwitchSyncStatus();
		AppState2.PreviousStatus = AppState2.Status;

		if (AppState2.Status == AppStatus.NotConfigured || AppState2.Status == AppStatus.TrialStopped
			|| AppState2.Status == AppStatus.Stopped || AppState2.Status == AppStatus.WarningStopped)
		{
			ShowOptionsDialog(OptionsDialog.Page.NoPage);
		}
	}

	/// <summary>
	/// Both the unregistered and activation forms lock the tray menu while shown and close the
	/// options and about windows; their FormClosed handlers unlock the menu.
	/// </summary>
	void UnregisteredForm_OnLoad(object sender, EventArgs e)
	{
		TrayMenu.Enabled = false;

		if (_optionsDialog != null)
		{
			_optionsDialog.Close();
		}
		if (_aboutDialog != null)
		{
			_aboutDialog.Close();
		}
	}

	void UnregisteredForm_OnFormClosed(object sender, FormClosedEventArgs e)
	{
		UnregisteredWindow = null;
		TrayMenu.Enabled = true;
	}

	void ActivationForm_OnLoad(object sender, EventArgs e)
	{
		TrayMenu.Enabled = false;

		if (_optionsDialog != null)
		{
			_optionsDialog.Close();
		}
		if (_aboutDialog != null)
		{
			_aboutDialog.Close();
		}
	}

	void ActivationForm_OnFormClosed(object sender, FormClosedEventArgs e)
	{
		ActivationWindow = null;
		TrayMenu.Enabled = true;
	}

	/// <summary>
	/// IsFirstRun is cleared even when a maintenance source already exists.
	/// </summary>
	internal void ShowMaintenanceDialog(bool active)
	{
		IsFirstRun = false;

		if (_maintenanceSource != null)
			return;

		_maintenanceSource = new ObservableSource();
		_maintenanceSource.AddHandler(new EventHandler(MaintenanceSource_OnClosed));
		_maintenanceSource.SetActive(active);
	}

	void MaintenanceSource_OnClosed(object sender, EventArgs e)
	{
		_maintenanceSource = null;
	}

	/// <summary>
	/// Builds the menu once. The folder feature flag picks between a submenu listing every pair,
	/// built on each opening, and a single item that opens only the first pair's folder. The
	/// animation helper is bound to the same NotifyIcon.
	/// </summary>
	void InitializeSystemTray()
	{
		TrayMenu = new ContextMenuStrip();
		TrayMenu.Opening += TrayPopupMenu_Opening;

		// The first label comes from the stored sync type; SwitchSyncStatus overwrites it later.
		_mnuSync = new ToolStripMenuItem(ProductSettings.Instance.CommonOptions.SyncType == ManualAuto.Automatic ? Messages.PauseSyncMenuText() : Messages.ResumeSyncMenuText(), null, ToggleSync);

		TrayMenu.Items.Add(_mnuSync);

		_mnuSyncFoldersParent = new ToolStripMenuItem(Resources.strSyncFoldersMenuItemText);
		_mnuSyncFolder = new ToolStripMenuItem(Resources.strOpenSyncFolderMenuItemText);
		if (FeatureFlags.ShowFolderList())
		{
			_mnuSyncFoldersParent.DropDownOpening += mnuSyncFolders_DropDownOpening;
			TrayMenu.Items.Add(_mnuSyncFoldersParent);
		}
		else
		{
			_mnuSyncFolder.Click += mnuSyncFolder_Click;
			TrayMenu.Items.Add(_mnuSyncFolder);
		}

		TrayMenu.Items.Add(new ToolStripSeparator());

		TrayMenu.Items.Add(Resources.strOptionsMenuItemText, Resources.options16, OptionsMenuItem_Click);

		TrayMenu.Items.Add(new ToolStripSeparator());
		TrayMenu.Items.Add(Resources.strDiagnosticMenuItemText, null, Diagnostic_Click);
		TrayMenu.Items.Add(new ToolStripSeparator());

		ActivationItem = new ToolStripMenuItem(Resources.strProductActivationMenuItemText, null, mnuActivation_Click);
		ActivationItem.Visible = false;
		TrayMenu.Items.Add(ActivationItem);

		RegistrationItem = new ToolStripMenuItem(Resources.strProductRegistrationMenuItemText, null, mnuRegistr_Click);
		RegistrationItem.Visible = false;
		TrayMenu.Items.Add(RegistrationItem);

		ReleaseLicenseItem = new ToolStripMenuItem(Resources.strReleaseLicenseMenuItemText, null, mnuRelease_OnClick);
		ReleaseLicenseItem.Visible = false;
		TrayMenu.Items.Add(ReleaseLicenseItem);

		TrayMenu.Items.Add(new ToolStripSeparator());

		TrayMenu.Items.Add(Resources.strHelpMenuItem, null, mnuHelp_Click);
		TrayMenu.Items.Add(Resources.strAboutMenuItemText, null, AboutMenuItem_Click);
		TrayMenu.Items.Add(new ToolStripSeparator());

		TrayMenu.Items.Add(Resources.strExitMenuItemText, null, OnExitClicked);

		TrayIcon = new NotifyIcon();
		TrayIcon.Icon = Resources.BoxTrayIcon;
		TrayIcon.Visible = true;
		TrayIcon.MouseClick += TrayIcon_MouseClick;
		TrayIcon.BalloonTipClicked += OnBalloonTipFromTrayTipClicked;

		TrayIconHelper = new AnimatedTrayIcon(4, Messages.AnimationResourceName());
		TrayIconHelper.SetTrayIcon(TrayIcon);
	}

	/// <summary>
	/// Only the first pair is reachable from the single folder item; with no pairs the item is
	/// disabled and has no Tag.
	/// </summary>
	void UpdateSyncFolderItem()
	{
		if (ProductSettings.Instance.PairSettings.Count > 0)
		{
			_mnuSyncFolder.Tag = ProductSettings.Instance.PairSettings[0];
			_mnuSyncFolder.Enabled = true;
			return;
		}

		_mnuSyncFolder.Tag = null;
		_mnuSyncFolder.Enabled = false;
	}

	/// <summary>
	/// Resets the folder submenu to a placeholder each time the menu opens;
	/// mnuSyncFolders_DropDownOpening replaces it with the real list.
	/// </summary>
	void TrayPopupMenu_Opening(object sender, CancelEventArgs e)
	{
		_mnuSyncFoldersParent.DropDownItems.Clear();
		_mnuSyncFoldersParent.DropDownItems.Add(Messages.LoadingMenuText());
		UpdateSyncFolderItem();
	}

	/// <summary>
	/// Synthesizes a right-button press followed by a release through SendInput. The size argument
	/// is the size of one NativeInput, as SendInput expects the size of a single structure rather
	/// than of the array.
	/// </summary>
	internal void SendRightClick(object sender, EventArgs e)
	{
		var inputs = new NativeInput[2];

		var buttonDown = new MouseInput();
		buttonDown.Flags = NativeMethods.MouseAbsolute | NativeMethods.MouseRightDown;
		buttonDown.DeltaX = 0;
		buttonDown.DeltaY = 0;
		buttonDown.Time = 0u;
		buttonDown.MouseData = 0u;

		var buttonUp = new MouseInput();
		buttonUp.Flags = NativeMethods.MouseAbsolute | NativeMethods.MouseRightUp;
		buttonUp.DeltaX = 0;
		buttonUp.DeltaY = 0;
		buttonUp.Time = 0u;
		buttonUp.MouseData = 0u;

		var downData = new InputUnion();
		downData.Mouse = buttonDown;

		var upData = new InputUnion();
		upData.Mouse = buttonUp;

		inputs[0] = new NativeInput();
		inputs[0].Type = NativeMethods.InputMouse;
		inputs[0].Data = downData;

		inputs[1] = new NativeInput();
		inputs[1].Type = NativeMethods.InputMouse;
		inputs[1].Data = upData;

		NativeMethods.SendInput(2u, inputs, Marshal.SizeOf(inputs[0]));
	}

	/// <summary>
	/// Clicking a balloon lets the current mode run its Initialize.
	/// </summary>
	void OnBalloonTipFromTrayTipClicked(object sender, EventArgs e)
	{
		_tray.Initialize();
	}

	void TrayIcon_MouseClick(object sender, MouseEventArgs e)
	{
		_tray.HandleTrayClick(sender, e);
	}

	/// <summary>
	/// Needs the engine; without it the call only logs. With pairs: stopped-like statuses open
	/// options, Unregistered and LicenseExpired open the unregistered form, paused statuses resume
	/// and clear the status text, and running statuses pause with a schedule or user reason text.
	/// Other statuses just reapply and save. With no pairs, only the stopped-like statuses do
	/// anything.
	/// </summary>
	public void TogglePauseResume()
	{
		if (_syncProcessing == null)
		{
			LogFacade.LogError(Messages.EngineNotInitialized());
			return;
		}

		if (ProductSettings.Instance.PairSettings.Count != 0)
		{
			switch (AppState2.Status)
			{
				case AppStatus.NotConfigured:
				case AppStatus.WarningStopped:
				case AppStatus.TrialStopped:
				case AppStatus.Stopped:
					ShowOptionsDialog(OptionsDialog.Page.NoPage);
					return;

				case AppStatus.Unregistered:
					ShowUnregisteredForm(UnregisteredReason.UserRequested);
					return;

				case AppStatus.LicenseExpired:
					ShowUnregisteredForm(UnregisteredReason.UserRequested);
					return;

				case AppStatus.TrialPaused:
					AppState2.Status = AppStatus.TrialRunning;
					AppState2.StatusText = Messages.EmptyText();
					break;

				case AppStatus.Paused:
					AppState2.Status = AppStatus.Running;
					AppState2.StatusText = Messages.EmptyText();
					break;

				case AppStatus.WarningPaused:
					AppState2.Status = AppStatus.WarningRunning;
					AppState2.StatusText = Messages.EmptyText();
					break;

				case AppStatus.TrialRunning:
					AppState2.Status = AppStatus.TrialPaused;
					AppState2.StatusText = _syncProcessing.GetOptions().IsScheduled ? Messages.PausedByScheduleText() : Messages.PausedByUserText();
					break;

				case AppStatus.Running:
					AppState2.Status = AppStatus.Paused;
					AppState2.StatusText = _syncProcessing.GetOptions().IsScheduled ? Messages.PausedByScheduleText() : Messages.PausedByUserText();
					break;

				case AppStatus.WarningRunning:
					AppState2.Status = AppStatus.WarningPaused;
					AppState2.StatusText = _syncProcessing.GetOptions().IsScheduled ? Messages.PausedByScheduleText() : Messages.PausedByUserText();
					break;
			}

			// Applies the new status to the mode, menu and engine before the settings are saved.
			SwitchSyncStatus();
			ProductSettings.SettingsSave();
			return;
		}

		switch (AppState2.Status)
		{
			case AppStatus.NotConfigured:
			case AppStatus.WarningStopped:
			case AppStatus.TrialStopped:
			case AppStatus.Stopped:
				ShowOptionsDialog(OptionsDialog.Page.NoPage);
				return;
		}
	}

	void ToggleSync(object sender, EventArgs e)
	{
		TogglePauseResume();
	}

	/// <summary>
	/// Used by the per-pair items in the folder submenu; the clicked item carries its pair in Tag,
	/// so the folder handler can read it.
	/// </summary>
	void OpenSyncFolder(object sender, EventArgs e)
	{
		mnuSyncFolder_Click(sender, e);
	}

	/// <summary>
	/// The sender's Tag must hold a PairSettings; a null sender or Tag is a no-op. Starting a
	/// folder path through Process.Start opens it in the shell. Failures are logged and shown in an
	/// error dialog owned by the hidden form.
	/// </summary>
	void mnuSyncFolder_Click(object sender, EventArgs e)
	{
		if (sender == null)
			return;
		
		if (((ToolStripMenuItem)sender).Tag == null)
			return;

		var pairsetting = (PairSettings)((ToolStripMenuItem)sender).Tag;

		var folder = pairsetting.LocalFolder;

		try
		{
			Process.Start(folder);
		}
		catch (Exception exception)
		{
			LogFacade.LogError(string.Format(Messages.OpenFolderLogFormat(), folder), exception);
			ErrorForm.ShowErrorDialog(_ioNotifyingForm, Messages.UnableToOpenFolder(), exception);
		}
	}

	/// <summary>
	/// Flips the pair's Active flag, marks the change in StatusChanged and saves at once.
	/// </summary>
	void ChangeAccountStatus(PairSettings instance)
	{
		instance.Active = !instance.Active;
		instance.StatusChanged = true;

		ProductSettings.SettingsSave();
	}

	void TempLock(object sender, EventArgs e)
	{
		var pairsetting = (PairSettings)((ToolStripMenuItem)sender).Tag;
		ChangeAccountStatus(pairsetting);
	}

	/// <summary>
	/// Rebuilds the list from the settings on each opening, so added or removed pairs show up
	/// without a restart. Each pair gets an open-folder item, a separator and an item whose label
	/// follows Active. When there are no pairs, a single disabled item says so.
	/// </summary>
	void mnuSyncFolders_DropDownOpening(object sender, EventArgs e)
	{
		_mnuSyncFoldersParent.DropDownItems.Clear();

		foreach (PairSettings pairSettings in ProductSettings.Instance.PairSettings)
		{
			TorbeRo.Client.Options.Settings settings;
			Bitmap image = UiHelpers.GetAccountIcon(pairSettings, out settings);

			var pair = new ToolStripMenuItem(pairSettings.Name, image, OpenSyncFolder);
			pair.Tag = pairSettings;

			var mnuSubSyncFolder = new ToolStripMenuItem(Messages.OpenSyncFolderMenuText());
			mnuSubSyncFolder.Click += mnuSyncFolder_Click;
			mnuSubSyncFolder.Tag = pairSettings;

			var separator = new ToolStripSeparator();

			var mnuSubTempLock = new ToolStripMenuItem(pairSettings.Active ? Messages.StopFolderSyncMenuText() : Messages.ActivateFolderSyncMenuText());
			mnuSubTempLock.Click += TempLock;
			mnuSubTempLock.Tag = pairSettings;

			pair.DropDownItems.Add(mnuSubSyncFolder);
			pair.DropDownItems.Add(separator);
			pair.DropDownItems.Add(mnuSubTempLock);

			_mnuSyncFoldersParent.DropDownItems.Add(pair);
		}

		if (_mnuSyncFoldersParent.DropDownItems.Count < 1)
		{
			var s = new ToolStripMenuItem(Messages.NoSyncFoldersMenuText());
			s.Enabled = false;
			_mnuSyncFoldersParent.DropDownItems.Add(s);
		}
	}

	void OptionsMenuItem_Click(object sender, EventArgs e)
	{
		ShowOptionsDialog(OptionsDialog.Page.NoPage);
	}

	void OptionsDialog_OnClosed(object sender, EventArgs e)
	{
		_optionsDialog = null;
	}

	/// <summary>
	/// Single-instance, like the options dialog; the Closed handler clears the field.
	/// </summary>
	void Diagnostic_Click(object sender, EventArgs e)
	{
		if (_diagnosticDialog != null)
		{
			_diagnosticDialog.Activate();
			return;
		}

		_diagnosticDialog = new Diagnostic();
		_diagnosticDialog.StartPosition = FormStartPosition.CenterScreen;
		_diagnosticDialog.ShowInTaskbar = true;
		_diagnosticDialog.Show();
		_diagnosticDialog.Closed += Diagnostic_OnClosed;
	}

	void Diagnostic_OnClosed(object sender, EventArgs e)
	{
		_diagnosticDialog = null;
	}

	void mnuHelp_Click(object sender, EventArgs e)
	{
		try
		{
			// The help address opens through the shell. Errors are logged and not shown.
			UiHelpers.OpenLinkAsync(Messages.HelpFileUrl());
		}
		catch (Exception exception)
		{
			LogFacade.LogError(Messages.OpenHelpLog(), exception);
		}
	}

	/// <summary>
	/// Single-instance. The About window's licensing events are wired here and unwired in
	/// AboutOnClosed before the field is cleared.
	/// </summary>
	void AboutMenuItem_Click(object sender, EventArgs e)
	{
		if (_aboutDialog != null)
		{
			_aboutDialog.Activate();
			return;
		}

		_aboutDialog = new About();
		_aboutDialog.StartPosition = FormStartPosition.CenterScreen;
		_aboutDialog.ShowInTaskbar = true;
		_aboutDialog.Show();
		_aboutDialog.RegisteredFreeVersion += FreeLnkComplete;
		_aboutDialog.ActivatedProVersion += ProlnkComplete;
		_aboutDialog.ActivatedLinkOpen += ActivatedLinkOpenReaction;
		_aboutDialog.ActivatedLinkClose += ActivatedLinkCloseReaction;
		_aboutDialog.RegisteredLinkOpen += RegisteredLinkOpenReaction;
		_aboutDialog.RegisteredLinkClose += RegisteredLinkCloseReaction;
		_aboutDialog.Closed += AboutOnClosed;
	}

	void RegisteredLinkCloseReaction(object sender, EventArgs e)
	{
		TrayMenu.Enabled = true;
	}

	/// <summary>
	/// The registration and activation links inside About lock the tray menu and close options; the
	/// matching close handlers unlock the menu.
	/// </summary>
	void RegisteredLinkOpenReaction(object sender, EventArgs e)
	{
		TrayMenu.Enabled = false;

		if (_optionsDialog != null)
		{
			_optionsDialog.Close();
		}
	}

	void ActivatedLinkCloseReaction(object sender, EventArgs e)
	{
		TrayMenu.Enabled = true;
	}

	void ActivatedLinkOpenReaction(object sender, EventArgs e)
	{
		TrayMenu.Enabled = false;

		if (_optionsDialog != null)
		{
			_optionsDialog.Close();
		}
	}

	void AboutOnClosed(object sender, EventArgs e)
	{
		_aboutDialog.RegisteredFreeVersion -= FreeLnkComplete;
		_aboutDialog.ActivatedProVersion -= ProlnkComplete;
		_aboutDialog.ActivatedLinkOpen -= ActivatedLinkOpenReaction;
		_aboutDialog.ActivatedLinkClose -= ActivatedLinkCloseReaction;
		_aboutDialog.RegisteredLinkOpen -= RegisteredLinkOpenReaction;
		_aboutDialog.RegisteredLinkClose -= RegisteredLinkCloseReaction;

		_aboutDialog = null;
	}

	void mnuActivation_Click(object sender, EventArgs e)
	{
		ShowUnregisteredForm(UnregisteredReason.UserRequested);
	}

	void mnuRegistr_Click(object sender, EventArgs e)
	{
		ActivateProduct();
	}

	/// <summary>
	/// When releaseMsg is set and the license is not active, the method logs and fails at once.
	/// Otherwise the UI first shows LicenseReleased, closes options and about, and asks Yes or No
	/// with No as the default. Declining restores the saved status and returns false. After Yes, a
	/// Release result of NotActive or Trial counts as success and leads to a full recomputation;
	/// any other result shows an error and restores the saved status.
	/// </summary>
	bool ReleaseProduct(bool releaseMsg)
	{
		if (releaseMsg && !LicenseManager<HardwareInfo>.IsActive())
		{
			LogFacade.LogError(Messages.ProductNotActiveLog());
			AppState2.LastFailure = Messages.EmptyText();
			return false;
		}

		IsReleasePending = false;

		// Saves the current status so each failure path can restore it.
		AppState2.PreviousStatus = AppState2.Status;
		AppState2.Status = AppStatus.LicenseReleased;
		SwitchSyncStatus();

		if (_optionsDialog != null)
		{
			_optionsDialog.Close();
		}

		if (_aboutDialog != null)
		{
			_aboutDialog.Close();
		}
		var resultButton = MessageBox.Show(_ioNotifyingForm, Resources.strAfterReleasingLicense, ProductSettings.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		
		if (resultButton != DialogResult.Yes)
		{
			IsReleasePending = true;
			AppState2.Status = AppState2.PreviousStatus;
			SwitchSyncStatus();
			AppState2.LastFailure = Messages.EmptyText();
			return false;
		}

		var rez = LicenseManager<HardwareInfo>.Release();
		
		if (rez == LicenseStatus.NotActive || rez == LicenseStatus.Trial)
		{
			SyncService();
			return true;
		}

		MessageBox.Show(_ioNotifyingForm, Resources.strErrorReleaseLicense, ProductSettings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		IsReleasePending = true;
		AppState2.Status = AppState2.PreviousStatus;
		SwitchSyncStatus();
		AppState2.LastFailure = Messages.EmptyText();
		return false;
	}

	void mnuRelease_OnClick(object sender, EventArgs e)
	{
		// The menu stays locked while the modal message boxes of the release are shown.
		TrayMenu.Enabled = false;
		ReleaseProduct(true);
		TrayMenu.Enabled = true;
	}

	/// <summary>
	/// The icon is hidden before ExitThread ends this context's message loop, so it does not stay
	/// in the notification area after exit.
	/// </summary>
	internal void OnExitClicked(object sender, EventArgs e)
	{
		TrayIcon.Visible = false;
		LogFacade.LogNotice(Messages.ExitLogFormat(), new object[] { AppState2.ExitInfo });
		ExitThread();
	}

	/// <summary>
	/// Runs on a thread-pool thread when called through SyncAsync.
	/// </summary>
	private void ApplySyncType(ManualAuto syncType)
	{
		_syncProcessing.ApplySyncType(syncType);
	}

	/// <summary>
	/// Small command object whose methods are passed as Action delegates to the hidden form's
	/// thread. It uses the mode captured at construction, which can differ from _tray by the time
	/// the action runs.
	/// </summary>
	public class SyncTask
	{
		public string Message;
		public bool IsCritical;
		public TrayApplicationContext Owner;
		private TrayModeBase _mode;

		public SyncTask(string message, TrayModeBase mode, TrayApplicationContext owner, bool isCritical)
		{
			Message = message;
			_mode = mode;
			Owner = owner;
			IsCritical = isCritical;
		}

		/// <summary>
		/// Shows the message, with the owner's tooltip text added, in the captured mode's tooltip.
		/// </summary>
		public void ReportStatus()
		{
			LogFacade.LogInfoFormat(Messages.ReportStatusStarted(), Message);
			_mode.UpdateTooltip(Owner.InformText(Message));
			LogFacade.LogInfoFormat(Messages.ReportStatusFinished(), new object[0]);
		}

		/// <summary>
		/// Passes IsCritical as the flag that decides whether a balloon is shown.
		/// </summary>
		public void CompleteSync()
		{
			LogFacade.LogInfoFormat(Messages.CompleteSyncStarted(), Message);
			Owner.MakeErrorAction(IsCritical, Message);
			LogFacade.LogInfoFormat(Messages.CompleteSyncFinished(), new object[0]);
		}

		public void ShowActivity()
		{
			LogFacade.LogInfoFormat(Messages.ShowActivityStarted(), new object[0]);
			Owner.TrayIconHelper.Start();
			LogFacade.LogInfoFormat(Messages.ShowActivityFinished(), new object[0]);
		}

		/// <summary>
		/// Lets the current animation cycle finish before it stops, rather than stopping at once.
		/// </summary>
		public void HideActivity()
		{
			LogFacade.LogInfoFormat(Messages.HideActivityStarted(), new object[0]);
			Owner.TrayIconHelper.StopAfterCycle();
			LogFacade.LogInfoFormat(Messages.HideActivityFinished(), new object[0]);
		}

		public void RefreshState()
		{
			LogFacade.LogInfoFormat(Messages.RefreshStateStarted(), new object[0]);
			_mode.UpdateIcon();
			LogFacade.LogInfoFormat(Messages.RefreshStateFinished(), new object[0]);
		}
	}
}
