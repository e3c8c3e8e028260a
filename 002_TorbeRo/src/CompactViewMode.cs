/// <summary>
/// Placeholder mode the tray starts in, before the tray icon and menu exist. It is only left,
/// never entered.
/// </summary>
public class CompactViewMode : TrayModeBase {
	public CompactViewMode(TrayApplicationContext folderSyncTrayApp)
	 : base(folderSyncTrayApp) {
	}
}
