/// <summary>
/// Tray mode with no context menu and both icon animations stopped; it can be left only while
/// host.UnregisteredWindow is null, and a tray click brings that window forward when it exists.
/// </summary>
public class DisconnectedTrayMode : TrayModeBase {

    public bool IsDisabled;

    public DisconnectedTrayMode(TrayApplicationContext folderSyncTrayApp)
        : base(folderSyncTrayApp)
    {
	}

	public override void Enter() {
		base.Enter();
		this.iconController.SetAnimating(false);
		this.secondaryIconController.SetAnimating(false);
		this.trayIcon.ContextMenuStrip = null;
	}

	public override bool CanLeave() {
        return host.UnregisteredWindow == null;
	}

	public override void HandleTrayClick(System.Object sender, System.Windows.Forms.MouseEventArgs e) {
        if (host.UnregisteredWindow != null) {
            host.UnregisteredWindow.Activate();
		}
	}
}
