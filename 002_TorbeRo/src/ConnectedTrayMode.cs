/*
 * Tray behaviour that stops the icon animation on entry, attaches the tray menu, shows the
 * activation item, opens the maintenance dialog on first run and starts the sync engine; leaving
 * turns the animation back on through host.TrayIconHelper and keeps the activation item shown.
 */
using System;
using System.Windows.Forms;

public class ConnectedTrayMode : TrayModeBase {
	protected override String BuildTooltipText() {
        String shortStatus = string.Format(Localization.Messages.ad(), TorbeRo.Box.Engine.ProductSettings.ProductName, TorbeRo.Box.Engine.ProductSettings.Version);
        // A second message line is appended when sync is manual or the stop reason differs from
        // Localization.Messages.g().
        if (TorbeRo.Box.Engine.ProductSettings.Instance.CommonOptions.SyncType == TorbeRo.Box.Engine.ManualAuto.Manual || AppState2.StopReason != Localization.Messages.g()) {
            shortStatus += Environment.NewLine + Localization.Messages.aE();
        }
        return shortStatus;
	}

	public ConnectedTrayMode(TrayApplicationContext folderSyncTrayApp)
	 : base(folderSyncTrayApp) {
	}

	public override void Enter() {
		base.Enter();
		this.iconController.SetAnimating(false);
		this.trayIcon.ContextMenuStrip = this.trayMenu;
		this.host.ActivationItem.Visible = true;
		if(this.host.IsFirstRun) {
			this.host.ShowMaintenanceDialog(true);
		}

        host.InitializeSyncEngine(false);
	}

	public override bool  CanLeave() {
        host.TrayIconHelper.SetAnimating(true);
        host.ActivationItem.Visible = true;
        return base.CanLeave();
	}
}
