using System;
using System.Linq;
using System.Net.NetworkInformation;

/// <summary>
/// Describes this machine for licensing. The machine id is a hash of the machine name, the
/// processor count and the hardware addresses of the network adapters.
/// </summary>
public class HardwareInfo
{
	private string m_machineId;

	public string GetMachineId()
	{
		return m_machineId ?? (m_machineId = LicenseActivator.GetHashSha1(GetHardwareData()));
	}

	protected virtual string GetHardwareData()
	{
		string addresses;
		try
		{
			addresses = string.Join(",", NetworkInterface.GetAllNetworkInterfaces()
				.Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.Select(n => n.GetPhysicalAddress().ToString())
				.Where(a => a.Trim('0').Length > 0)
				.OrderBy(a => a, StringComparer.Ordinal));
		}
		catch (Exception ex)
		{
			// Without adapters the id rests on the name and processor count alone.
			Log.Warn("Failed to read network adapters", ex);
			addresses = string.Empty;
		}

		return string.Join("|", Environment.MachineName, Environment.ProcessorCount, addresses);
	}
}
