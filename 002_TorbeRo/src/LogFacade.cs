using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TorbeRo.Base;
using TorbeRo.Box.Engine;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Shortcut class for the log4net logger used in this project
/// </summary>
internal static class LogFacade
{
    /// <summary>
    /// Returns the logger instance to be used in other classes
    /// </summary>
    /// <returns>Logger instance</returns>
    public static AppLogger GetLogger()
    {
        return Logger;
    }

    /// <summary>
    /// Packs log and settings files of the project to a zip file saved in given path
    /// </summary>
    /// <param name="filePath">Path to zip file to be saved</param>
    /// <returns>true in case of success, false - otherwise</returns>
    internal static bool CreateDiagnosticsArchive(string filePath)
    {
        // The logging level is changed as the first step, before any files are gathered for the
        // archive.
        AppLogger.SetLoggingLevel(LoggingLevel.lDebug);

        // Any earlier archive at the target path is removed, so the zip is always built from
        // scratch and not appended to.
        if (File.Exists(filePath))
            File.Delete(filePath);

        var pathsToSave = new List<String>();
        // Only files that exist are collected. Missing logs or settings are skipped without error.
        if (File.Exists(AppLogger.GetLogFilePath()))
            pathsToSave.Add(AppLogger.GetLogFilePath());

        if (File.Exists(AppLogger.GetLogFilePath() + Localization.Messages.bV()))
            pathsToSave.Add(AppLogger.GetLogFilePath() + Localization.Messages.bV());

        if (File.Exists(ProductSettings.ProductSettingsFullPath))
            pathsToSave.Add(ProductSettings.ProductSettingsFullPath);

        // add user's settings file
        var initialFileName = Path.GetFileName(ProductSettings.ProductSettingsFullPath) + Localization.Messages.bv();
        var initialDirPath = Path.GetDirectoryName(ProductSettings.ProductSettingsFullPath);
        if (initialDirPath != null)
        {
            var initialDir = new DirectoryInfo(initialDirPath);
            if (initialDir.Exists)
            {
                // The localized suffix is appended to the settings file name to form a search
                // pattern. Every match in the settings folder is added, so several user settings
                // files can end up in the archive.
                foreach (var fsInfo in initialDir.GetFileSystemInfos(initialFileName))
                {
                    if (File.Exists(fsInfo.FullName))
                        pathsToSave.Add(fsInfo.FullName);
                }
            }
        }

        // The temporary files for accounts and product info are written next to the log file. The
        // folder is created first if it is missing.
        var tempDir = new FileInfo(AppLogger.GetLogFilePath()).Directory;
        if (!Directory.Exists(tempDir.FullName))
            Directory.CreateDirectory(tempDir.FullName);

        
        // add cloud accounts to the archive
        var tempProductSettingsPath = String.Empty;
        // Account settings are not zipped directly. Their text is passed through PasswordCipher.MaskSecrets
        // and the result is written to a temporary copy. Only that copy goes into the archive, and
        // it is deleted after the zip is written.
        if (File.Exists(ProductSettings.AccountsSettingsFullPath))
        {
            tempProductSettingsPath = Path.Combine(tempDir.FullName, Localization.Messages.bW());

            var str = PasswordCipher.MaskSecrets(File.ReadAllText(ProductSettings.AccountsSettingsFullPath), null);
            File.WriteAllText(tempProductSettingsPath, str);

            pathsToSave.Add(tempProductSettingsPath);
        }

        var info = Path.Combine(tempDir.FullName, Localization.Messages.bw());
        // The writer is closed explicitly before the file is added, so the zip reads a flushed,
        // complete file. An exception between here and Close leaves the file open.
        var sw = new StreamWriter(info, false);

        // write product and license information
        var strToSave = new StringBuilder(AppLogger.GetProductInfo(false));
        strToSave.AppendLine();
            strToSave.AppendLine(Localization.Messages.bX());
        strToSave.AppendFormat(Localization.Messages.bx(), LicenseManager<HardwareInfo>.F());
        strToSave.AppendLine();

        // When B() is true, the registered email is written and the trial status switch is
        // skipped. Any status not listed in the switch adds no line.
        if (LicenseManager<HardwareInfo>.B())
        {
            strToSave.AppendFormat(Localization.Messages.bY(), LicenseSettings.Instance.UserEmail);
            strToSave.AppendLine();
        }
        else
        {
            switch (LicenseManager<HardwareInfo>.C())
            {
                case LicenseStatus2.Trial:
                    strToSave.AppendLine(Localization.Messages.by());
                    strToSave.AppendFormat(Localization.Messages.bZ(), LicenseSettings.Instance.TrialStartDate);
                    strToSave.AppendLine();
                    break;
                case LicenseStatus2.TrialExpired:
                    strToSave.AppendLine(Localization.Messages.bz());
                    break;
                case LicenseStatus2.Personal:
                    strToSave.AppendLine(Localization.Messages.CA());
                    strToSave.AppendFormat(Localization.Messages.bZ(), LicenseSettings.Instance.TrialStartDate);
                    strToSave.AppendLine();
                    break;
                case LicenseStatus2.PersonalExpired:
                    strToSave.AppendLine(Localization.Messages.Ca());
                    break;
                case LicenseStatus2.Professional:
                    strToSave.AppendLine(Localization.Messages.CB());
                    break;
            }
        }

        sw.Write(strToSave.ToString());
        sw.Close();
        pathsToSave.Add(info);

        // The info file has always been added just above, so this count is never zero and the
        // false branch below is never reached.
        if (pathsToSave.Count > 0)
        {
            var file = ZipFile.Create(filePath);
            try
            {
                file.BeginUpdate();
                // The transform is set so that entries are stored under the file name only, not
                // the full local path. Two collected files with the same name would collide inside
                // the archive.
                file.NameTransform = new FileNameOnlyTransform();

                foreach (var path in pathsToSave)
                {
                    file.Add(path, path);
                }
                // Entries are written only at CommitUpdate. The temporary accounts copy must
                // therefore still exist at that point, and it is deleted only after Close, whether
                // the archive was written or not.
                file.CommitUpdate();
            }
            finally
            {
                file.Close();
                if (File.Exists(tempProductSettingsPath))
                    File.Delete(tempProductSettingsPath);
            }

            return true;
        }

        if (File.Exists(tempProductSettingsPath))
            File.Delete(tempProductSettingsPath);

        return false;

    }

    // we don't need in full path inside archive,
    // only file name
    private class FileNameOnlyTransform : INameTransform
    {

        /// <summary>
        /// Directory entries are reduced to their last path segment in the same way as file
        /// entries.
        /// </summary>
        public String TransformDirectory(String name)
        {
            return GetName(name);
        }

        public String TransformFile(String name)
        {
            return GetName(name);
        }


        private String GetName(String name)
        {
            return Path.GetFileName(name);
        }
    }
    
    /// <summary>
    /// Logger used in the project
    /// </summary>
    private static readonly AppLogger Logger = AppLogger.GetLogger(Localization.Messages.Cb());

    #region methods

    /// <summary>
    /// Logs a message with the debug level
    /// </summary>
    /// <param name="message">Message to be logged</param>
    public static void LogDebug(Object message)
    {
        // All methods below forward to the single static logger. Level filtering and output are
        // left to AppLogger.
        Logger.Debug(message);
    }

    /// <summary>
    /// Logs a message with the debug level including its exception
    /// </summary>
    /// <param name="message">Message to be logged</param>
    /// <param name="exception">Exception to be logged</param>
    public static void LogDebug(Object message, Exception exception)
    {
        Logger.Debug(message, exception);
    }


    /// <summary>
    /// Logs an argumented message with the debug level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogDebugFormat(string format, params object[] args)
    {
        Logger.DebugFormat(format, args);
    }

    /// <summary>
    /// Logs an argumented message with the debug level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    public static void LogDebugFormat(String format, Object arg0)
    {
        Logger.DebugFormat(format, arg0);
    }

    /// <summary>
    /// Logs an argumented message with the debug level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    /// <param name="arg1">Parameter for message</param>
    public static void LogDebugFormat(String format, Object arg0, Object arg1)
    {
        Logger.DebugFormat(format, arg0, arg1);
    }

    /// <summary>
    /// Logs an argumented message with the debug level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    /// <param name="arg1">Parameter for message</param>
    /// <param name="arg2">Parameter for message</param>
    public static void LogDebugFormat(String format, Object arg0, Object arg1, Object arg2)
    {
        Logger.DebugFormat(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// Logs an argumented message with the debug level
    /// </summary>
    /// <param name="provider">Provider for message</param>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogDebugFormat(IFormatProvider provider, string format, params object[] args)
    {
        Logger.DebugFormat(provider, format, args);
    }


    /// <summary>
    /// Logs a message with the notice level
    /// </summary>
    /// <param name="message">Message to be logged</param>
    public static void LogNotice(string message)
    {
        Logger.Notice(message);
    }

    /// <summary>
    /// Logs an argumented message with the notice level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogNotice(string format, params object[] args)
    {
        Logger.Notice(format, args);
    }

    /// <summary>
    /// Logs a message with the info level
    /// </summary>
    /// <param name="message">Message to be logged</param>
    public static void LogInfo(Object message)
    {
        Logger.Info(message);
    }

    /// <summary>
    /// Logs a message with the info level including its exception
    /// </summary>
    /// <param name="message">Message to be logged</param>
    /// <param name="exception">Exception to be logged</param>
    public static void LogInfo(Object message, Exception exception)
    {
        Logger.Info(message, exception);
    }

    /// <summary>
    /// Logs an argumented message with the info level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogInfoFormat(string format, params object[] args)
    {
        Logger.InfoFormat(format, args);
    }

    /// <summary>
    /// Logs an argumented message with the info level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameters for message</param>
    public static void LogInfoFormat(String format, Object arg0)
    {
        Logger.InfoFormat(format, arg0);
    }

    /// <summary>
    /// Logs an argumented message with the info level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    /// <param name="arg1">Parameter for message</param>
    public static void LogInfoFormat(String format, Object arg0, Object arg1)
    {
        Logger.InfoFormat(format, arg0, arg1);
    }

    /// <summary>
    /// Logs an argumented message with the info level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    /// <param name="arg1">Parameter for message</param>
    /// <param name="arg2">Parameter for message</param>
    public static void LogInfoFormat(String format, Object arg0, Object arg1, Object arg2)
    {
        Logger.InfoFormat(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// Logs an argumented message with the info level
    /// </summary>
    /// <param name="provider">Provider for message</param>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogInfoFormat(IFormatProvider provider, string format, params object[] args)
    {
        Logger.InfoFormat(provider, format, args);
    }


    /// <summary>
    /// Logs a message with the warn level
    /// </summary>
    /// <param name="message">Message to be logged</param>
    public static void LogWarn(Object message)
    {
        Logger.Warn(message);
    }

    /// <summary>
    /// Logs a message with the warn level including its exception
    /// </summary>
    /// <param name="message">Message to be logged</param>
    /// <param name="exception">Exception to be logged</param>
    public static void LogWarn(Object message, Exception exception)
    {
        Logger.Warn(message, exception);
    }

    /// <summary>
    /// Logs an argumented message with the warn level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogWarnFormat(string format, params object[] args)
    {
        Logger.WarnFormat(format, args);
    }

    /// <summary>
    /// Logs an argumented message with the warn level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    public static void LogWarnFormat(String format, Object arg0)
    {
        Logger.WarnFormat(format, arg0);
    }

    /// <summary>
    /// Logs an argumented message with the warn level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    /// <param name="arg1">Parameter for message</param>
    public static void LogWarnFormat(String format, Object arg0, Object arg1)
    {
        Logger.WarnFormat(format, arg0, arg1);
    }

    /// <summary>
    /// Logs an argumented message with the warn level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    /// <param name="arg1">Parameter for message</param>
    /// <param name="arg2">Parameter for message</param>
    public static void LogWarnFormat(String format, Object arg0, Object arg1, Object arg2)
    {
        Logger.WarnFormat(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// Logs an argumented message with the warn level
    /// </summary>
    /// <param name="provider">Provider for message</param>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogWarnFormat(IFormatProvider provider, string format, params object[] args)
    {
        Logger.WarnFormat(provider, format, args);
    }

    /// <summary>
    /// Logs a message with the error level
    /// </summary>
    /// <param name="message">Message to be logged</param>
    public static void LogError(Object message)
    {
        Logger.Error(message);
    }

    /// <summary>
    /// Logs a message with the error level including its exception
    /// </summary>
    /// <param name="message">Message to be logged</param>
    /// <param name="exception">Exception to be logged</param>
    public static void LogError(Object message, Exception exception)
    {
        Logger.Error(message, exception);
    }

    /// <summary>
    /// Logs an argumented message with the error level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogErrorFormat(string format, params object[] args)
    {
        Logger.ErrorFormat(format, args);
    }

    /// <summary>
    /// Logs an argumented message with the error level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    public static void LogErrorFormat(String format, Object arg0)
    {
        Logger.ErrorFormat(format, arg0);
    }

    /// <summary>
    /// Logs an argumented message with the error level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    /// <param name="arg1">Parameter for message</param>
    public static void LogErrorFormat(String format, Object arg0, Object arg1)
    {
        Logger.ErrorFormat(format, arg0, arg1);
    }

    /// <summary>
    /// Logs an argumented message with the error level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    /// <param name="arg1">Parameter for message</param>
    /// <param name="arg2">Parameter for message</param>
    public static void LogErrorFormat(String format, Object arg0, Object arg1, Object arg2)
    {
        Logger.ErrorFormat(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// Logs an argumented message with the error level
    /// </summary>
    /// <param name="provider">Provider for message</param>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogErrorFormat(IFormatProvider provider, string format, params object[] args)
    {
        Logger.ErrorFormat(provider, format, args);
    }

    /// <summary>
    /// Logs a message with the fatal level
    /// </summary>
    /// <param name="message">Message to be logged</param>
    public static void LogFatal(Object message)
    {
        Logger.Fatal(message);
    }

    /// <summary>
    /// Logs a message with the fatal level including its exception
    /// </summary>
    /// <param name="message">Message to be logged</param>
    /// <param name="exception">Exception to be logged</param>
    public static void LogFatal(Object message, Exception exception)
    {
        Logger.Fatal(message, exception);
    }

    /// <summary>
    /// Logs an argumented message with the fatal level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogFatalFormat(string format, params object[] args)
    {
        Logger.FatalFormat(format, args);
    }

    /// <summary>
    /// Logs an argumented message with the fatal level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    public static void LogFatalFormat(String format, Object arg0)
    {
        Logger.FatalFormat(format, arg0);
    }

    /// <summary>
    /// Logs an argumented message with the fatal level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    /// <param name="arg1">Parameter for message</param>
    public static void LogFatalFormat(String format, Object arg0, Object arg1)
    {
        Logger.FatalFormat(format, arg0, arg1);
    }

    /// <summary>
    /// Logs an argumented message with the fatal level
    /// </summary>
    /// <param name="format">Message to be logged</param>
    /// <param name="arg0">Parameter for message</param>
    /// <param name="arg1">Parameter for message</param>
    /// <param name="arg2">Parameter for message</param>
    public static void LogFatalFormat(String format, Object arg0, Object arg1, Object arg2)
    {
        Logger.FatalFormat(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// Logs an argumented message with the fatal level
    /// </summary>
    /// <param name="provider">Provider for message</param>
    /// <param name="format">Message to be logged</param>
    /// <param name="args">Parameters for message</param>
    public static void LogFatalFormat(IFormatProvider provider, string format, params object[] args)
    {
        Logger.FatalFormat(provider, format, args);
    }

    /// <summary>
    /// Checks if this logger is enabled for the debug level
    /// </summary>
    public static bool IsDebugLogEnabled()
    {
        return Logger.IsDebugEnabled;
    }

    /// <summary>
    /// Checks if this logger is enabled for the info level
    /// </summary>
    public static bool IsInfoLogEnabled()
    {
        return Logger.IsInfoEnabled;
    }

    /// <summary>
    /// Checks if this logger is enabled for the warn level
    /// </summary>
    public static bool IsWarnLogEnabled()
    {
        return Logger.IsWarnEnabled;
    }
    /// <summary>
    /// Checks if this logger is enabled for the error level
    /// </summary>
    public static bool IsErrorLogEnabled()
    {
        return Logger.IsErrorEnabled;
    }
    /// <summary>
    /// Checks if this logger is enabled for the fatal level
    /// </summary>
    public static bool IsFatalLogEnabled()
    {
        return Logger.IsFatalEnabled;
    }
    #endregion
}
