/*
 * Tray mode with one fixed tooltip message, both icon animations stopped, no context menu and tray
 * clicks ignored; extra tooltip text is dropped, and the mode can be left only while
 * host.IsReleasePending is true.
 */
using System;

public class NotLoggedInTrayMode : TrayModeBase {
    protected override String BuildTooltipText() {
        return Localization.Messages.ah();
	}

	public NotLoggedInTrayMode(TrayApplicationContext folderSyncTrayApp)
	 : base(folderSyncTrayApp) {
	}

	public override void Enter() {
		base.Enter();
		this.iconController.SetAnimating(false);
		this.secondaryIconController.SetAnimating(false);
		this.trayIcon.ContextMenuStrip = null;
	}

	public override bool CanLeave() {
        return host.IsReleasePending;
	}

	public override void HandleTrayClick(System.Object sender, System.Windows.Forms.MouseEventArgs e) {
	}

	public override void UpdateTooltip(string additional = null) {
		base.UpdateTooltip();
	}
}   
