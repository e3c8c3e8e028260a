using System;
using Cloud.Box;

/// <summary>
/// Client side of the licence server: sends this machine's requests and logs the answers.
/// </summary>
public static class LicenseClient
{
	/// <summary>
	/// The id the licence server knows this installation by: the host's machine id.
	/// </summary>
	public static string GetProductId(HardwareInfo host)
	{
		return host.GetMachineId();
	}

	public static LicenseState Send(string operation, string email)
	{
		LicenseState state = LicenseServer.Request(operation, LicenseService.GetProductId(), email);
		if (!state.IsValid)
		{
			Log.DebugFormat("Licence server: {0}", state.Message);
		}
		return state;
	}
}
