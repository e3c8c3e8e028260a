using System;
using log4net.Core;

/// <summary>
/// Adds the Notice level calls that log4net's LogImpl does not carry.
/// </summary>
public static class LogImplExtensions
{
	public static void Notice(this LogImpl log, string message)
	{
		log.Logger.Log(typeof(LogImplExtensions), Level.Notice, message, null);
	}

	public static void Notice(this LogImpl log, string format, object[] args)
	{
		if (log.Logger.IsEnabledFor(Level.Notice))
			log.Logger.Log(typeof(LogImplExtensions), Level.Notice, args == null || args.Length == 0 ? format : string.Format(format, args), null);
	}
}
