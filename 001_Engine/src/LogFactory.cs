using System;
using log4net;
using log4net.Core;

/// <summary>
/// Hands out the engine's log4net loggers (log4net's LogManager under the name Log.cs uses) and
/// adds the Notice level calls that log4net's LogImpl does not carry.
/// </summary>
public static class LogFactory
{
	public static ILog GetLogger(string name)
	{
		return LogManager.GetLogger(name);
	}

	public static void Notice(this LogImpl log, string message)
	{
		log.Logger.Log(typeof(LogFactory), Level.Notice, message, null);
	}

	public static void Notice(this LogImpl log, string format, object[] args)
	{
		if (log.Logger.IsEnabledFor(Level.Notice))
			log.Logger.Log(typeof(LogFactory), Level.Notice, args == null || args.Length == 0 ? format : string.Format(format, args), null);
	}
}
