using System;
using System.Globalization;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using log4net.Util;
using TorbeRo.Base;
using TorbeRo.Box.Engine;

/// <summary>
/// log4net logger with the Notice level. The first use sets up log4net's default repository: one
/// rolling log file, by default in the settings folder, shared by the tray and the engine loggers.
/// </summary>
public class AppLogger : LogImpl
{
    private static readonly Type DeclaringType = typeof(AppLogger);
    private static readonly RollingFileAppender Appender;
    private static string _folder;

    static AppLogger()
    {
        var layout = new PatternLayout("%date [%thread] %-6level %logger - %message%newline%exception");
        layout.ActivateOptions();
        Appender = new RollingFileAppender
        {
            AppendToFile = true,
            RollingStyle = RollingFileAppender.RollingMode.Size,
            MaxSizeRollBackups = 1,
            MaximumFileSize = "10MB",
            StaticLogFileName = true,
            LockingModel = new FileAppender.MinimalLock(),
            Layout = layout
        };
        var hierarchy = (Hierarchy)LogManager.GetRepository(DeclaringType.Assembly);
        hierarchy.Root.AddAppender(Appender);
        hierarchy.Configured = true;
        SetLogFilePath(ProductSettings.Instance.LoggingOptions.LogFile);
        SetLoggingLevel(ProductSettings.Instance.LoggingOptions.Level);
        GetLogger(DeclaringType.FullName).Notice(GetProductInfo(true));
    }

    private AppLogger(ILogger logger) : base(logger)
    {
    }

    /// <summary>
    /// Returns the logger of the given name.
    /// </summary>
    public static AppLogger GetLogger(string loggerName)
    {
        return new AppLogger(LogManager.GetLogger(DeclaringType.Assembly, loggerName).Logger);
    }

    /// <summary>
    /// Full path of the log file.
    /// </summary>
    public static string GetLogFilePath()
    {
        return Path.Combine(_folder, ProductSettings.ProductName + ".log");
    }

    /// <summary>
    /// Sets the folder of the log file; an empty value means the settings folder.
    /// </summary>
    public static void SetLogFilePath(string folder)
    {
        _folder = string.IsNullOrEmpty(folder) ? Path.GetDirectoryName(ProductSettings.ProductSettingsFullPath) : folder;
        Appender.File = GetLogFilePath();
        Appender.ActivateOptions();
    }

    public static void SetLoggingLevel(LoggingLevel level)
    {
        Level value = Level.Info;
        if (level == LoggingLevel.lOffAll || level == LoggingLevel.None)
            value = Level.Off;
        else if (level == LoggingLevel.lFatal || level == LoggingLevel.Critical)
            value = Level.Fatal;
        else if (level == LoggingLevel.lError || level == LoggingLevel.Errors || level == LoggingLevel.Error)
            value = Level.Error;
        else if (level == LoggingLevel.lWarning || level == LoggingLevel.Warning)
            value = Level.Warn;
        else if (level == LoggingLevel.lDebug || level == LoggingLevel.Detail)
            value = Level.Debug;
        ((Hierarchy)LogManager.GetRepository(DeclaringType.Assembly)).Root.Level = value;
    }

    /// <summary>
    /// Product and environment details, one per line or all on a single line.
    /// </summary>
    public static string GetProductInfo(bool singleLine)
    {
        var mono = Type.GetType("Mono.Runtime");
        var lines = new[]
        {
            "Product: " + ProductSettings.ProductName + " " + ProductSettings.Version,
            "OS: " + Environment.OSVersion + (Environment.Is64BitOperatingSystem ? " (64-bit)" : ""),
            "Runtime: " + (mono != null ? "Mono " : ".NET ") + Environment.Version,
            "Machine: " + Environment.MachineName,
            "Culture: " + CultureInfo.CurrentCulture.Name,
            "Log file: " + GetLogFilePath()
        };
        return string.Join(singleLine ? "; " : Environment.NewLine, lines);
    }

    public void Notice(string message)
    {
        Logger.Log(DeclaringType, Level.Notice, message, null);
    }

    public void Notice(string format, params object[] args)
    {
        if (Logger.IsEnabledFor(Level.Notice))
            Logger.Log(DeclaringType, Level.Notice, new SystemStringFormat(CultureInfo.InvariantCulture, format, args), null);
    }
}
