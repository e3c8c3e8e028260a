/*
 * Loads the licence details from license.xml on the first read of Instance and keeps that one
 * object for the whole process, so every caller sees and changes the same values until Save writes
 * them back. Load and Save log their failures instead of throwing: a missing or unreadable file
 * gives empty details, and a failed save leaves only the in-memory values changed.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using TorbeRo.Box.Engine;

/// <summary>
/// Licence details of this copy, kept in license.xml beside the product settings. They record
/// what the licence server confirmed; on their own they license nothing.
/// </summary>
public class LicenseSettings
{
	private static readonly object s_lock = new object();
	private static LicenseSettings s_instance;

	public string UserEmail { get; set; }

	public string UserName { get; set; }

	public string ActivateKey { get; set; }

	public DateTime? TrialStartDate { get; set; }

	public DateTime? LicenseExpireDate { get; set; }

	public static LicenseSettings Instance
	{
		get
		{
			lock (s_lock)
			{
				// The lock lets Load run at most once, even when several threads read Instance at
				// the same time.
				return s_instance ?? (s_instance = Load());
			}
		}
	}

	public static string FullPath
	{
		get { return Path.Combine(Path.GetDirectoryName(ProductSettings.ProductSettingsFullPath), "license.xml"); }
	}

	private static LicenseSettings Load()
	{
		try
		{
			if (File.Exists(FullPath))
			{
				using (FileStream stream = File.OpenRead(FullPath))
				{
					// A file that does not deserialize falls through to the catch and leaves the
					// defaults.
					return (LicenseSettings)new XmlSerializer(typeof(LicenseSettings)).Deserialize(stream);
				}
			}
		}
		catch (Exception e)
		{
			Log.Error("Failed to load license settings", e);
		}
		return new LicenseSettings();
	}

	public void Save()
	{
		try
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FullPath));
			// FileMode.Create empties an existing file before writing, and FileShare.Read still
			// lets readers open it meanwhile.
			using (FileStream stream = new FileStream(FullPath, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				new XmlSerializer(typeof(LicenseSettings)).Serialize(stream, this);
			}
		}
		catch (Exception e)
		{
			Log.Error("Failed to save license settings", e);
		}
	}
}
