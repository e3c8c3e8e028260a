using System;
using log4net;
using log4net.Core;

/// <summary>
/// Just log4net log
/// </summary>
static class Log
{
	/// <summary>
	/// Debugs the specified object
	/// </summary>
	/// <param name="msg">The message.</param>
	public static void Debug(object msg)
	{
		_log.Debug(msg);
	}

	/// <summary>
	/// Debugs the specified object
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="throwable">Exception context.</param>
	public static void Debug(object msg, Exception throwable)
	{
		_log.Debug(msg, throwable);
	}

	/// <summary>
	/// Debugs the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
	public static void DebugFormat(string msg, params object[] args)
	{
		_log.DebugFormat(msg, args);
	}

	/// <summary>
	/// Debugs the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	public static void DebugFormat(string msg, object arg0)
	{
		_log.DebugFormat(msg, arg0);
	}

	/// <summary>
	/// Debugs the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	/// <param name="arg1">The arg1.</param>
	public static void DebugFormat(string msg, object arg0, object arg1)
	{
		_log.DebugFormat(msg, arg0, arg1);
	}

	/// <summary>
	/// Debugs the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	/// <param name="arg1">The arg1.</param>
	/// <param name="arg2">The arg2.</param>
	public static void DebugFormat(string msg, object arg0, object arg1, object arg2)
	{
        _log.DebugFormat(msg, arg0, arg1, arg2);
	}

	/// <summary>
	/// Debugs the format.
	/// </summary>
	/// <param name="provider">An IFormatProvider that supplies culture-specific formatting information.</param>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
	public static void DebugFormat(IFormatProvider provider, string msg, params object[] args)
	{
        _log.DebugFormat(provider, msg, args);
	}

	/// <summary>
	/// Notice the specified msg.
	/// </summary>
	/// <param name="msg">The message.</param>
    public static void Notice(string msg)
	{
        // Notice is a custom level supplied by LogImpl, not one of the standard ILog methods.
        _log.Notice(msg);
	}

	/// <summary>
	/// Notice the specified msg.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
    public static void Notice(string msg, params object[] args)
	{
        // The args are passed to Notice as given, without being formatted into msg here.
        _log.Notice(msg, args);
	}

	/// <summary>
	/// Infoes the specified msg.
	/// </summary>
	/// <param name="msg">The message.</param>
	public static void Info(object msg)
	{
        _log.Info(msg);
	}

	/// <summary>
	/// Infoes the specified msg.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="throwable">Exception context.</param>
	public static void Info(object msg, Exception throwable)
	{
        _log.Info(msg, throwable);
	}

	/// <summary>
	/// Infoes the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
	public static void InfoFormat(string msg, params object[] args)
	{
		_log.InfoFormat(msg, args);
	}

	/// <summary>
	/// Infoes the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	public static void InfoFormat(string msg, object arg0)
	{
		_log.InfoFormat(msg, arg0);
	}

	/// <summary>
	/// Infoes the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	/// <param name="arg1">The arg1.</param>
	public static void InfoFormat(string msg, object arg0, object arg1)
	{
		_log.InfoFormat(msg, arg0, arg1);
	}

	/// <summary>
	/// Infoes the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	/// <param name="arg1">The arg1.</param>
	/// <param name="arg2">The arg2.</param>
	public static void InfoFormat(string msg, object arg0, object arg1, object arg2)
	{
        _log.InfoFormat(msg, arg0, arg1, arg2);
	}

	/// <summary>
	/// Infoes the format.
	/// </summary>
	/// <param name="provider">An IFormatProvider that supplies culture-specific formatting information.</param>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
	public static void InfoFormat(IFormatProvider provider, string msg, params object[] args)
	{
        _log.InfoFormat(provider, msg, args);
	}

	/// <summary>
	/// Warns the specified msg.
	/// </summary>
	/// <param name="msg">The message.</param>
	public static void Warn(object msg)
	{
        _log.Warn(msg);
	}

	/// <summary>
	/// Warns the specified msg.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="throwable">Exception context.</param>
	public static void Warn(object msg, Exception throwable)
	{
        _log.Warn(msg, throwable);
	}

	/// <summary>
	/// Warns the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
	public static void WarnFormat(string msg, params object[] args)
	{
        _log.WarnFormat(msg, args);
	}

	/// <summary>
	/// Warns the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	public static void WarnFormat(string msg, object arg0)
	{
        _log.WarnFormat(msg, arg0);
	}

	/// <summary>
	/// Warns the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	/// <param name="arg1">The arg1.</param>
	public static void WarnFormat(string msg, object arg0, object arg1)
	{
        _log.WarnFormat(msg, arg0, arg1);
	}

	/// <summary>
	/// Warns the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	/// <param name="arg1">The arg1.</param>
	/// <param name="arg2">The arg2.</param>
	public static void WarnFormat(string msg, object arg0, object arg1, object arg2)
	{
        _log.WarnFormat(msg, arg0, arg1, arg2);
	}

	/// <summary>
	/// Warns the format.
	/// </summary>
	/// <param name="provider">An IFormatProvider that supplies culture-specific formatting information.</param>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
	public static void WarnFormat(IFormatProvider provider, string msg, params object[] args)
	{
        _log.WarnFormat(provider, msg, args);
	}

	/// <summary>
	/// Errors the specified msg.
	/// </summary>
	/// <param name="msg">The message.</param>
	public static void Error(object msg)
	{
        _log.Error(msg);
	}

	/// <summary>
	/// Errors the specified msg.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="throwable">Exception context.</param>
	public static void Error(object msg, Exception throwable)
	{
        _log.Error(msg, throwable);
	}

	/// <summary>
	/// Errors the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
	public static void ErrorFormat(string msg, params object[] args)
	{
        _log.ErrorFormat(msg, args);
	}

	/// <summary>
	/// Errors the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	public static void ErrorFormat(string msg, object arg0)
	{
        _log.ErrorFormat(msg, arg0);
	}

	/// <summary>
	/// Errors the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	/// <param name="arg1">The arg1.</param>
	public static void ErrorFormat(string msg, object arg0, object arg1)
	{
        _log.ErrorFormat(msg, arg0, arg1);
	}

	/// <summary>
	/// Errors the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	/// <param name="arg1">The arg1.</param>
	/// <param name="arg2">The arg2.</param>
	public static void ErrorFormat(string msg, object arg0, object arg1, object arg2)
	{
        _log.ErrorFormat(msg, arg0, arg1, arg2);
	}

	/// <summary>
	/// Errors the format.
	/// </summary>
	/// <param name="provider">An IFormatProvider that supplies culture-specific formatting information.</param>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
	public static void ErrorFormat(IFormatProvider provider, string msg, params object[] args)
	{
        _log.ErrorFormat(provider, msg, args);
	}

	/// <summary>
	/// Fatals the specified msg.
	/// </summary>
	/// <param name="msg">The message.</param>
	public static void Fatal(object msg)
	{
        _log.Fatal(msg);
	}

	/// <summary>
	/// Fatals the specified msg.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="throwable">Exception context.</param>
	public static void Fatal(object msg, Exception throwable)
	{
        _log.Fatal(msg, throwable);
	}

	/// <summary>
	/// Fatals the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
	public static void FatalFormat(string msg, params object[] args)
	{
        _log.FatalFormat(msg, args);
	}

	/// <summary>
	/// Fatals the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	public static void FatalFormat(string msg, object arg0)
	{
        _log.FatalFormat(msg, arg0);
	}

	/// <summary>
	/// Fatals the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	/// <param name="arg1">The arg1.</param>
	public static void FatalFormat(string msg, object arg0, object arg1)
	{
        _log.FatalFormat(msg, arg0, arg1);
	}

	/// <summary>
	/// Fatals the format.
	/// </summary>
	/// <param name="msg">The message.</param>
	/// <param name="arg0">The arg0.</param>
	/// <param name="arg1">The arg1.</param>
	/// <param name="arg2">The arg2.</param>
	public static void FatalFormat(string msg, object arg0, object arg1, object arg2)
	{
        _log.FatalFormat(msg, arg0, arg1, arg2);
	}

	/// <summary>
	/// Fatals the format.
	/// </summary>
	/// <param name="provider">An IFormatProvider that supplies culture-specific formatting information.</param>
	/// <param name="msg">The message.</param>
	/// <param name="args">The args.</param>
	public static void FatalFormat(IFormatProvider provider, string msg, params object[] args)
	{
        _log.FatalFormat(provider, msg, args);
	}
   
	/// <summary>
	/// Lets callers skip building costly debug messages when the level is off.
	/// </summary>
	public static bool IsDebugEnabled
	{
		get
		{
			return _log.IsDebugEnabled;
		}
	}

	public static bool IsInfoEnabled
	{
		get
		{
			return _log.IsInfoEnabled;
		}
	}

	public static bool IsWarnEnabled
	{
		get
		{
			return _log.IsWarnEnabled;
		}
	}

	public static bool IsErrorEnabled
	{
		get
		{
			return _log.IsErrorEnabled;
		}
	}

	public static bool IsFatalEnabled
	{
		get
		{
			return _log.IsFatalEnabled;
		}
	}

	/// <summary>
	/// Cast to LogImpl because Notice is not part of the plain ILog interface. All methods share
	/// this single logger named "Business.LogService", so log output cannot be filtered by calling
	/// class.
	/// </summary>
	private static readonly LogImpl _log = (LogImpl)LogManager.GetLogger("Business.LogService");
}
