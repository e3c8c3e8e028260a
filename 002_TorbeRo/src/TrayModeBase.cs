/*
 * Base for the tray modes: it holds the host plus the tray icon, animation helper and menu read
 * from the host at construction, and supplies default entry, leave, icon, tooltip and click
 * behaviour. Enter refreshes the icon and then the tooltip, and each shown subclass calls it
 * before changing animation and menu. CanLeave closes the context menu and allows the switch;
 * overrides may return false to block it. UpdateTooltip builds text through the overridable
 * BuildTooltipText, shortens it and hands it to SetNotifyIconText.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Dialogs;
using TorbeRo.Box.TrayApp.Properties;

public abstract class TrayModeBase {

    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId="Menu")]
    protected TrayApplicationContext host;
    protected AnimatedTrayIcon iconController;
	protected AnimatedTrayIcon secondaryIconController;
	protected global::System.Windows.Forms.NotifyIcon trayIcon;
    protected global::System.Windows.Forms.ContextMenuStrip trayMenu;

    /// <summary>
    /// Default text: product name and version formatted into a message, plus a second message line
    /// when sync is manual or the stop reason differs from Localization.Messages.g().
    /// </summary>
    protected virtual String BuildTooltipText() {
        String shortStatus = string.Format(Localization.Messages.ad(), ProductSettings.ProductName, ProductSettings.Version);
        if (ProductSettings.Instance.CommonOptions.SyncType == ManualAuto.Manual || AppState2.StopReason != Localization.Messages.g()) {
            shortStatus += Environment.NewLine + Localization.Messages.aE();
        }
        return shortStatus;
    }

	/// <summary>
	/// The helper, icon and menu are read from the host once, here.
	/// </summary>
	protected TrayModeBase(TrayApplicationContext folderSyncTrayApp) {
		this.host = folderSyncTrayApp;
		this.iconController = folderSyncTrayApp.TrayIconHelper;
		this.trayIcon = folderSyncTrayApp.TrayIcon;
		this.trayMenu = folderSyncTrayApp.TrayMenu;
	}

	public virtual void Enter() {
		this.UpdateIcon();
		UpdateTooltip();
	}

	public virtual bool CanLeave() {
	    var notifyIcon = trayIcon;
	    if (notifyIcon != null) {
	        var contextMenu = notifyIcon.ContextMenuStrip;
	        // Closes the context menu before a mode change so it does not stay open under the next
	        // mode.
	        if (contextMenu != null && contextMenu.IsDropDown) {
	            contextMenu.Close();	            
	        }
	    }

	    return true;
	}

    public virtual void UpdateIcon() {
        // The four listed job states get the normal icon, or the trouble icon when
        // AppState.HasTrouble; animation is switched on only if off and trouble-free, and never
        // switched off here. Every other state gets the disabled icon.
        if (AppState2.JobState == AppStatus.IDLE || AppState2.JobState == AppStatus.PROCESSING_BACKUP || AppState2.JobState == AppStatus.WAITING_FOR_BACKUP || AppState2.JobState == AppStatus.RESTORING) {
            trayIcon.Icon = AppState.HasTrouble ? Resources.BoxTrayIconAccess : Resources.BoxTrayIcon;
            if (!iconController.GetAnimating()) {
                iconController.SetAnimating(!AppState.HasTrouble);
            }
        }
        else {
            trayIcon.Icon = Resources.BoxTrayIconDisabled;
        }
        // The chosen icon is handed to the animation helper as its idle icon.
        iconController.SetIdleIcon(trayIcon.Icon);
    }

    public virtual void UpdateTooltip(String additional = null) {
        String shortStatus = BuildTooltipText();
        try
        {
            // Extra text, when given, goes on its own line after the built text.
            if (!string.IsNullOrEmpty(additional))
            {
                shortStatus += Environment.NewLine + additional;
            }
            var l = shortStatus.Length;
            // Text of 128 characters or more is shortened; shorter text passes unchanged.
            if (l >= 128)
            {
                var arr = shortStatus.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                if (arr.Length == 1)
                {
                    // A single line is simply cut to 127 characters.
                    shortStatus = shortStatus.Substring(0, 127);
                }
                else
                {
                    // Only one line is shortened: the second line, or the last line when there are
                    // more than three.
                    int cutIdx = 1;
                    if (arr.Length > 3)
                    {
                        cutIdx = arr.Length - 1;
                    }
                    var toCutLen = arr[cutIdx].Length;
                    var remain = l - toCutLen;
                    // Space left for the shortened line: 126 minus everything else, minus 3 more.
                    // Example: total 150 with a 100-character second line leaves 50, so 126 - 50 -
                    // 3 = 73 characters are kept before the suffix; if the result is 0 or less the
                    // line stays whole and SetNotifyIconText cuts the text instead.
                    remain = 126 - remain - 3;
                    if (remain > 0)
                    {
                        arr[cutIdx] = arr[cutIdx].Substring(0, remain) + Localization.Messages.ae();
                    }
                    shortStatus = String.Join(Environment.NewLine, arr);
                }
            }
        }
        catch (Exception ex)
        {
            // A failure while shortening is logged, and the text built so far is still applied
            // below.
            LogFacade.LogErrorFormat(Localization.Messages.aF(), ex);
        }

        try {
            SetNotifyIconText(trayIcon, shortStatus);
        }
        catch(Exception e)
        {
            LogFacade.LogErrorFormat(Localization.Messages.af(), e);
        }
	}

    /// <summary>
    /// Cuts to 127 characters, then sets the text by reflection on NotifyIcon's non-public instance
    /// members instead of the Text property: it writes a private field and, when a private boolean
    /// field is true, invokes a private method. A member name that is not found throws, which
    /// UpdateTooltip catches and logs.
    /// </summary>
    protected static void SetNotifyIconText(NotifyIcon icon, string shortStatus)
    {
        if (shortStatus.Length >= 128)
        {
            shortStatus = shortStatus.Substring(0, 127);
        }
        Type t = typeof(NotifyIcon);
        const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        t.GetField(Localization.Messages.aG(), hidden).SetValue(icon, shortStatus);
        if ((bool)t.GetField(Localization.Messages.ag(), hidden).GetValue(icon)) t.GetMethod(Localization.Messages.aH(), hidden).Invoke(icon, null);
    }



	public virtual void HandleTrayClick(System.Object sender, global::System.Windows.Forms.MouseEventArgs e) {
        // Only left clicks act. With trouble and balloons enabled, the trouble tab picks an
        // options page opened on the UI thread via the hidden form; in every left-click case the
        // options dialog with no page is then shown.
        if (e.Button == MouseButtons.Left)
        {
            if (AppState.HasTrouble) {
                if (ProductSettings.Instance.CommonOptions.Performance.ShowBalloon) {
                    switch (AppState.CurrentTroubleTab)
                    {
                        case TroubleTab.Login:
                            UiHelpers.InvokeOnUiThread(host.GetHiddenForm(), new Action(host.OpenGeneralOptions));
                            break;
                        case TroubleTab.Upgrade:
                            UiHelpers.InvokeOnUiThread(host.GetHiddenForm(), new Action(host.OpenScheduleOptions));
                            break;
                        case TroubleTab.Connection:
                            UiHelpers.InvokeOnUiThread(host.GetHiddenForm(), new Action(host.OpenPairOptions));
                            break;
                        case TroubleTab.WaitFolder:
                            UiHelpers.InvokeOnUiThread(host.GetHiddenForm(), new Action(host.OpenDefaultOptions));
                            break;
                    }
                }

                host.ShowOptionsDialog(OptionsDialog.Page.NoPage);
            }else{
                host.ShowOptionsDialog(OptionsDialog.Page.NoPage);
            }
        }
	}

	public virtual void Initialize() {
	}
}
