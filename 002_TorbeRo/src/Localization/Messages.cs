/*
 * Each member is a static method that returns a fixed string, built anew on each call and keeping
 * no state. Texts holding {0} or {1} are format strings that need string.Format, with one argument
 * per placeholder. HelpFileUrl reads ProductSettings.WebSite on each call, and the two balloon
 * texts begin with Environment.NewLine. Members that return names rather than display text must
 * keep their exact spelling, because their users match on the string.
 */
using System;
using TorbeRo.Box.Engine;

namespace Localization
{
    /// <summary>
    /// Texts of the tray program: menu items, tooltips, log lines, and the names that the tray looks
    /// up by reflection or in its resources.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// AppState2.Refresh sets this as the text of a running status, and AppState2.StopReason
        /// falls back to it when StatusText is null, so the stop reason reads empty while sync may
        /// run.
        /// </summary>
        public static string EmptyText() { return ""; }
        /// <summary>
        /// {0} is the action count and {1} the error count; for 12 and 2 it reads "Synchronization
        /// completed: 12 action(s), 2 error(s)".
        /// </summary>
        public static string SyncCompletedWithErrorsFormat() { return "Synchronization completed: {0} action(s), {1} error(s)"; }
        public static string SyncCompletedLogTitle() { return "Synchronization result: {0}"; }
        public static string SyncCompletedMessageFormat() { return "Synchronization completed: {0}"; }
        public static string SyncProgressErrorsFormat() { return "Synchronizing: {0} action(s), {1} error(s)"; }
        /// <summary>
        /// The leading Environment.NewLine lets this be appended to another text and still start on
        /// its own line; BalloonDetailsText below works the same way.
        /// </summary>
        public static string BalloonHintText() { return Environment.NewLine + "Click the tray icon to open the options."; }
        public static string BalloonDetailsText() { return Environment.NewLine + "Point at the tray icon to see the details."; }
        public static string LicenseReleasedLog() { return "The license has been released"; }
        public static string AnimationResourceName() { return "animation_"; }
        public static string PauseSyncMenuText() { return "Pause synchronization"; }
        public static string ResumeSyncMenuText() { return "Resume synchronization"; }
        public static string LoadingMenuText() { return "Loading..."; }
        public static string EngineNotInitialized() { return "The sync engine is not initialized"; }
        public static string PausedByScheduleText() { return "Synchronization is paused by the schedule"; }
        /// <summary>
        /// AppState2.Refresh uses this only when the status turns into a paused one; while the
        /// status already is that paused value, the current StatusText is kept.
        /// </summary>
        public static string PausedByUserText() { return "Synchronization is paused by the user"; }
        public static string OpenFolderLogFormat() { return "Unable to open the folder {0}"; }
        public static string UnableToOpenFolder() { return "Unable to open the sync folder"; }
        public static string OpenSyncFolderMenuText() { return "Open sync folder"; }
        public static string StopFolderSyncMenuText() { return "Stop folder sync"; }
        public static string ActivateFolderSyncMenuText() { return "Activate folder sync"; }
        public static string NoSyncFoldersMenuText() { return "No sync folders"; }
        /// <summary>
        /// TrimEnd drops every trailing slash of WebSite before "/help" is added, so a site value
        /// ending in one or more slashes still gets exactly one slash before help.
        /// </summary>
        public static string HelpFileUrl() { return ProductSettings.WebSite.TrimEnd('/') + "/help"; }
        public static string OpenHelpLog() { return "Unable to open the help"; }
        public static string ProductNotActiveLog() { return "The product is not activated, there is no license to release"; }
        public static string ExitLogFormat() { return "Exit, status {0}"; }
        public static string ReportStatusStarted() { return "Report status started: {0}"; }
        public static string ReportStatusFinished() { return "Report status finished"; }
        public static string CompleteSyncStarted() { return "Complete sync started: {0}"; }
        public static string CompleteSyncFinished() { return "Complete sync finished"; }
        public static string ShowActivityStarted() { return "Show activity started"; }
        public static string ShowActivityFinished() { return "Show activity finished"; }
        public static string HideActivityStarted() { return "Hide activity started"; }
        public static string HideActivityFinished() { return "Hide activity finished"; }
        public static string RefreshStateStarted() { return "Refresh state started"; }
        public static string RefreshStateFinished() { return "Refresh state finished"; }
        public static string GetSendReportPrefix() { return "report_"; }
        /// <summary>
        /// The escaped quotes put the {0} value between double quotes inside the message.
        /// </summary>
        public static string GetErrorSendRequest() { return "The support service did not accept the report \"{0}\"."; }
        public static string GetSendError() { return "Unable to send the problem report: "; }
        public static string GetDeleteLogError() { return "Unable to delete the temporary report file"; }

        // tray modes
        public static string ad() { return "{0} {1}"; }
        public static string g() { return ""; }
        public static string aE() { return "Automatic synchronization is off"; }
        /// <summary>
        /// Three separate periods, not the single ellipsis character, so it counts as three
        /// characters in any length.
        /// </summary>
        public static string ae() { return "..."; }
        public static string aF() { return "Unable to shorten the tooltip text: {0}"; }
        public static string af() { return "Unable to set the tooltip text: {0}"; }
        // private members of Mono's NotifyIcon: the text field, the "shown in the tray" flag and
        // the method that redraws the tray entry
        public static string aG() { return "text"; }
        /// <summary>
        /// Default reflection lookups compare names case-sensitively, so these three strings must
        /// match the member names letter for letter.
        /// </summary>
        public static string ag() { return "systray_active"; }
        public static string aH() { return "UpdateSystray"; }
        public static string ah() { return "Not logged in"; }
        /// <summary>
        /// Like the next member, this is an identifier rather than display text; it has to equal
        /// the name it refers to.
        /// </summary>
        public static string ac() { return "StatusLabel"; }
        public static string aD() { return "DetailLabel"; }

        // UiHelpers
        public static string bu() { return "Unable to open {0}"; }
        /// <summary>
        /// {0} takes the account and {1} the sync folder.
        /// </summary>
        public static string bR() { return "The account {0} of the sync folder {1} is not found"; }
        /// <summary>
        /// In this ordinary C# literal each doubled backslash is one backslash, so formatting with
        /// C: and report.txt gives C:\...\report.txt.
        /// </summary>
        public static string br() { return "{0}\\...\\{1}"; }
        /// <summary>
        /// A single backslash character; the literal doubles it only as an escape.
        /// </summary>
        public static string H() { return "\\"; }
        public static string bS() { return "Unable to shorten the path "; }
        public static string b() { return "Copy"; }
        public static string C() { return "Move"; }
        public static string bs() { return "Transfer"; }
        public static string I() { return "Local file unchanged"; }
        public static string i() { return "Remote file unchanged"; }
        public static string bT() { return "Excluded by rule"; }
        public static string J() { return "Excluded by extension"; }
        public static string bt() { return "Unknown action"; }
        /// <summary>
        /// A namespace-qualified name; moving or renaming what it names makes any lookup by this
        /// string fail.
        /// </summary>
        public static string bU() { return "TorbeRo.Shared.Controls.Activation.ActivationResources"; }

        // diagnostics archive
        public static string bV() { return ".1"; }
        public static string bv() { return ".*"; }
        public static string bW() { return "accounts_masked.xml"; }
        public static string bw() { return "product_info.txt"; }
        public static string bX() { return "License information"; }
        /// <summary>
        /// Each of these holds one {0} placeholder for the value that follows its label.
        /// </summary>
        public static string bx() { return "Machine ID: {0}"; }
        public static string bY() { return "Registered to: {0}"; }
        public static string by() { return "Trial version"; }
        public static string bZ() { return "Trial started: {0}"; }
        public static string bz() { return "Trial expired"; }
        public static string CA() { return "Personal edition"; }
        public static string Ca() { return "Personal edition expired"; }
        public static string CB() { return "Professional edition"; }
        public static string Cb() { return "TorbeRo.Box.TrayApp"; }
    }
}
