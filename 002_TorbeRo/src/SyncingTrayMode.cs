/*
 * Tray behaviour that animates the icon on entry, attaches the menu, shows the activation item,
 * hides the release-license item, runs the first-run maintenance dialog and starts the sync
 * engine; leaving stops the animation and hides both items again.
 */
using System;

public class SyncingTrayMode : TrayModeBase {
	/// <summary>
	/// Same text as the base tooltip: product name and version, plus a second line when sync is
	/// manual or the stop reason differs from Localization.Messages.g().
	/// </summary>
	protected override String BuildTooltipText() {
        String shortStatus = string.Format(Localization.Messages.ad(), TorbeRo.Box.Engine.ProductSettings.ProductName, TorbeRo.Box.Engine.ProductSettings.Version);
        if (TorbeRo.Box.Engine.ProductSettings.Instance.CommonOptions.SyncType == TorbeRo.Box.Engine.ManualAuto.Manual || AppState2.StopReason != Localization.Messages.g()) {
            shortStatus += Environment.NewLine + Localization.Messages.aE();
        }
        return shortStatus;
    }

	public SyncingTrayMode(TrayApplicationContext folderSyncTrayApp)
	 : base(folderSyncTrayApp) {
	}

	public override void Enter() {
		base.Enter();
		this.iconController.SetAnimating(true);
		this.trayIcon.ContextMenuStrip = this.trayMenu;
		this.host.ActivationItem.Visible = true;
		this.host.ReleaseLicenseItem.Visible = false;
        if (host.IsFirstRun) {
            host.ShowMaintenanceDialog(true);
        }
        host.InitializeSyncEngine(false);
	}

	/// <summary>
	/// Animation is switched off before the base closes any open context menu.
	/// </summary>
	public override bool  CanLeave() {
        host.TrayIconHelper.SetAnimating(false);
		this.host.ActivationItem.Visible = false;
		this.host.ReleaseLicenseItem.Visible = false;
		return base.CanLeave();
	}

}
