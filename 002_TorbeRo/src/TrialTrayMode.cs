/*
 * Tray behaviour whose tooltip starts from the trial resource text; entry attaches the menu,
 * animates the icon, shows the activation item, runs the first-run maintenance dialog and starts
 * the sync engine, and leaving stops the animation and hides the activation item.
 */
using System;
using TorbeRo.Box.TrayApp.Properties;

public class TrialTrayMode : TrayModeBase {
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	protected override String BuildTooltipText() {
        // The trial resource string is formatted with the value of
        // LicenseManager<HardwareInfo>.E(); the same manual-or-stopped line as in the other modes
        // may follow.
        String shortStatus = String.Format(Resources.strTrialVersionTooltip, LicenseManager<HardwareInfo>.E());
        if (TorbeRo.Box.Engine.ProductSettings.Instance.CommonOptions.SyncType == TorbeRo.Box.Engine.ManualAuto.Manual || AppState2.StopReason != Localization.Messages.g()) {
            shortStatus += Environment.NewLine + Localization.Messages.aE();
        }
        return shortStatus;
    }

	public TrialTrayMode(TrayApplicationContext folderSyncTrayApp)
	 : base(folderSyncTrayApp) {
	}

	public override void Enter() {
		base.Enter();
		this.trayIcon.ContextMenuStrip = this.trayMenu;
		this.iconController.SetAnimating(true);
		this.host.ActivationItem.Visible = true;
        if (host.IsFirstRun) {
            host.ShowMaintenanceDialog(true);
        }
        host.InitializeSyncEngine(false);
	}

	/// <summary>
	/// Animation is switched off before the base closes any open context menu.
	/// </summary>
	public override bool  CanLeave() {
		this.host.TrayIconHelper.SetAnimating(false);
		this.host.ActivationItem.Visible = false;
		return base.CanLeave();
	}
}
