/// <summary>
/// On entry animates the icon, shows the activation item, shows the registration item only while
/// AppState2.ez is false, hides the release-license item, attaches the menu, runs the first-run
/// maintenance dialog and starts the sync engine; leaving stops animation and hides all three
/// items.
/// </summary>
public class PausedTrayMode : TrayModeBase {
	public PausedTrayMode(TrayApplicationContext folderSyncTrayApp)
	 : base(folderSyncTrayApp) {
	}

	public override void Enter() {
		base.Enter();
		this.iconController.SetAnimating(true);
		this.host.ActivationItem.Visible = true;
		this.host.RegistrationItem.Visible = !AppState2.ez;
		this.host.ReleaseLicenseItem.Visible = false;
		this.trayIcon.ContextMenuStrip = this.trayMenu;
        if (host.IsFirstRun) {
            host.ShowMaintenanceDialog(true);
        }
        host.InitializeSyncEngine(false);
	}

	public override bool  CanLeave() {
		this.host.TrayIconHelper.SetAnimating(false);
		this.host.ActivationItem.Visible = false;
		this.host.RegistrationItem.Visible = false;
		this.host.ReleaseLicenseItem.Visible = false;
		return base.CanLeave();
	}
}
