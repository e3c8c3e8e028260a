using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

/// <summary>
/// Lets one writer at a time write a settings file: BeginWrite waits until the file is free,
/// EndWrite frees it (an EndWrite without a matching BeginWrite does nothing).
/// </summary>
public static class FileGuard
{
	private static readonly Dictionary<string, SemaphoreSlim> guards = new Dictionary<string, SemaphoreSlim>(StringComparer.OrdinalIgnoreCase);

	private static SemaphoreSlim Get(string fileName)
	{
		string key = Path.GetFullPath(fileName);
		lock (guards)
		{
			SemaphoreSlim guard;
			if (!guards.TryGetValue(key, out guard))
				guards[key] = guard = new SemaphoreSlim(1, 1);
			return guard;
		}
	}

	public static void BeginWrite(string fileName)
	{
		Get(fileName).Wait();
	}

	public static void EndWrite(string fileName)
	{
		SemaphoreSlim guard = Get(fileName);
		lock (guard)
		{
			if (guard.CurrentCount == 0)
				guard.Release();
		}
	}
}
