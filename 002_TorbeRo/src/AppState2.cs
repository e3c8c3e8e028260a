using System;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Properties;
using Messages = Localization.Messages;

/// <summary>
/// Program status shown by the tray, worked out from the licence and from what is configured.
/// </summary>
public static class AppState2
{
    private static AppStatus _notified = AppStatus.Starting;

    public static AppStatus Status { get; set; }

    public static AppStatus PreviousStatus { get; set; }

    public static string StatusText { get; set; } = "";

    public static string LastFailure { get; set; } = "";

    public static object ExitInfo
    {
        get { return Status; }
    }

    /// <summary>
    /// Why sync does not run: empty while it can run.
    /// </summary>
    public static string StopReason
    {
        get { return StatusText ?? Messages.EmptyText(); }
    }

    /// <summary>
    /// Job state: IDLE while sync may run (normal icon); otherwise the status itself.
    /// </summary>
    public static AppStatus JobState
    {
        get { return Status == AppStatus.Running || Status == AppStatus.TrialRunning || Status == AppStatus.WarningRunning ? AppStatus.IDLE : Status; }
    }

    /// <summary>
    /// True when the product is registered (free registration or a licence).
    /// </summary>
    public static bool ez
    {
        get { return LicenseManager<HardwareInfo>.IsRegisteredFreeVersion() || LicenseManager<HardwareInfo>.IsLicensedProVersion(); }
    }

    /// <summary>
    /// Works out Status: NotConfigured without accounts; LicenseExpired or Unregistered without a
    /// valid licence; else the family of the licence (licensed, Trial, registered free = Warning), Stopped
    /// without sync folders, Running or Paused by the sync type.
    /// </summary>
    public static void Refresh(AuthMode mode)
    {
        var license = LicenseManager<HardwareInfo>.GetLicenseStatus();
        AppStatus running, paused, stopped;
        if (ProductSettings.RegisteredAccounts.CBSettingsCollection.Count < 1)
        {
            SetStatus(AppStatus.NotConfigured, "Synchronization is not configured");
            return;
        }
        if (license == LicenseStatus2.TrialExpired || license == LicenseStatus2.PersonalExpired)
        {
            SetStatus(AppStatus.LicenseExpired, "The license has expired");
            return;
        }
        if (license == LicenseStatus2.Professional || license == LicenseStatus2.Personal)
        {
            running = AppStatus.Running; paused = AppStatus.Paused; stopped = AppStatus.Stopped;
        }
        else if (license == LicenseStatus2.Trial)
        {
            running = AppStatus.TrialRunning; paused = AppStatus.TrialPaused; stopped = AppStatus.TrialStopped;
        }
        else if (LicenseManager<HardwareInfo>.IsRegisteredFreeVersion())
        {
            running = AppStatus.WarningRunning; paused = AppStatus.WarningPaused; stopped = AppStatus.WarningStopped;
        }
        else
        {
            SetStatus(AppStatus.Unregistered, "The product is not registered");
            return;
        }
        if (ProductSettings.Instance.PairSettings.Count < 1)
            SetStatus(stopped, "No sync folders are set up");
        else if (ProductSettings.Instance.CommonOptions.SyncType == ManualAuto.Automatic)
            SetStatus(running, Messages.EmptyText());
        else
            SetStatus(paused, Status == paused ? StatusText : Messages.PausedByUserText());
    }

    private static void SetStatus(AppStatus status, string text)
    {
        Status = status;
        StatusText = text;
    }

    /// <summary>
    /// Shows a balloon once each time the trial starts running: the days left.
    /// </summary>
    public static void ShowNotification(TrayApplicationContext host)
    {
        if (_notified == Status)
            return;
        _notified = Status;
        if (Status == AppStatus.TrialRunning && FeatureFlags.ShowBalloons())
            host.TrayIcon.ShowBalloonTip(5000, ProductSettings.ProductName, String.Format(Resources.strTrialVersionDaysLeft, LicenseManager<HardwareInfo>.E()), ToolTipIcon.Info);
    }
}
