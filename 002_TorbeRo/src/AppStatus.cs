/// <summary>
/// State of the program as the tray shows it. The upper-case members are the states of the sync job
/// that give the normal icon (AppState2.JobState).
/// </summary>
public enum AppStatus
{
    Starting,
    Running,
    Paused,
    Stopped,
    TrialRunning,
    TrialPaused,
    TrialStopped,
    WarningRunning,
    WarningPaused,
    WarningStopped,
    NotConfigured,
    LicenseExpired,
    Unregistered,
    LicenseReleased,
    IDLE,
    PROCESSING_BACKUP,
    WAITING_FOR_BACKUP,
    RESTORING
}
