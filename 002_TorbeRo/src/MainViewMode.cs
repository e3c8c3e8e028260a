/// <summary>
/// Mode of the licensed program (Running, Paused, Stopped): menu with the release-licence item,
/// no activation item.
/// </summary>
public class MainViewMode : TrayModeBase {
	public MainViewMode(TrayApplicationContext folderSyncTrayApp)
	 : base(folderSyncTrayApp) {
	}

	public override void Enter() {
		base.Enter();
		this.iconController.SetAnimating(true);
		this.trayIcon.ContextMenuStrip = this.trayMenu;
		this.host.ActivationItem.Visible = false;
		this.host.ReleaseLicenseItem.Visible = true;
        if (host.IsFirstRun) {
            host.ShowMaintenanceDialog(true);
        }
        // A licensed start without accounts or folders opens the options on the setup page.
        if (host.NeedsSetup) {
            host.ShowFirstRunOptions();
        }
        host.InitializeSyncEngine(false);
	}

	/// <summary>
	/// Leaving stops the animation and hides the release-licence item.
	/// </summary>
	public override bool CanLeave() {
		this.host.TrayIconHelper.SetAnimating(false);
		this.host.ReleaseLicenseItem.Visible = false;
		return base.CanLeave();
	}
}
