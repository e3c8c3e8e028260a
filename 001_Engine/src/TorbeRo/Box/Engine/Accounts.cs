/*
 * Persists a list of per-account storage settings plus proxy settings as XML. Load returns an
 * empty instance when the file is absent, and otherwise deserializes with DTD processing
 * prohibited. Save creates the folder, overwrites the file and logs failures instead of throwing,
 * always pairing FileGuard.BeginWrite with EndWrite. One serializer is built on first use together
 * with a list of extra known types. GetById then looks up an account by ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Box.Engine
{
	[System.Reflection.Obfuscation]
	public class Accounts
	{
		/// <summary>
		/// Each list element is written as a "Settings" element.
		/// </summary>
		[XmlArrayItem("Settings")]
		public List<SolleToAccountSettings> CBSettingsCollection = new List<SolleToAccountSettings>();

		private ProxySettings m_proxySettings;
		public ProxySettings ProxySettings
		{
			// The getter never returns null: assigning null just makes the next read create a
			// fresh default instance.
			get { return m_proxySettings ?? (m_proxySettings = new ProxySettings()); }
			set { m_proxySettings = value; }
		}

		public static Accounts Load(string fileName)
		{
			if (!File.Exists(fileName))
			{
				return new Accounts();
			}
			using (FileStream stream = File.OpenRead(fileName))
			using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				// Nothing catches errors here, so unlike Save, a malformed file makes Load throw.
				return (Accounts)XmlSerializer.Deserialize(reader);
			}
		}

		public void Save(string fileName)
		{
			Log.Info(String.Format("Save accounts settings to: '{0}'", fileName));
			try
			{
				FileGuard.BeginWrite(fileName);
				// GetFullPath is needed because a bare name such as "a.xml" has an empty directory
				// part, which DirectoryInfo rejects.
				DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(Path.GetFullPath(fileName)));
				if (!dir.Exists)
					dir.Create();

				// FileMode.Create truncates any existing file, and FileShare.Read still lets other
				// readers open it during the write.
				using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
				{
					XmlSerializer.Serialize(stream, this);
				}
			}
			catch (Exception e)
			{
				Log.Error("Failed to save settings", e);
			}
			finally
			{
				// This file could be created with System's task scheduler!
				FileGuard.EndWrite(fileName);
			}
		}

		/// <summary>
		/// Gets an XmlSerializer, created lazily (and only once)
		/// </summary>
		protected static XmlSerializer XmlSerializer
		{
			get
			{
				if (s_serializer == null)
				{
					// The type list is read only here, so types added to Types after the first
					// serialization are not known to the serializer.
					s_serializer = new XmlSerializer(typeof(Accounts), Types.ToArray());
				}
				return s_serializer;
			}
		}
		private static XmlSerializer s_serializer;

		private static List<Type> s_types;
		public static List<Type> Types
		{
			get
			{
				if (s_types == null)
				{
					// XmlSerializer can write or read a derived type held in a base-typed member
					// only if that type is listed here.
					s_types = new List<Type>
						{
							typeof (AmazonGlacierSettings),
							typeof (ArubaSettings),
							typeof (AzureSettings),
							typeof (SolleToAccountSettings),
							typeof (ClodoSettings),
							typeof (CloudianSettings),
							typeof (CloudWattSettings),
							typeof (ConnectriaSettings),
							typeof (ConstantSettings),
							typeof (ContainerSettings),
							typeof (DreamObjectsSettings),
							typeof (DunkelSettings),
							typeof (EasyStorageSettings),
							typeof (GDocsSettings),
							typeof (GreenQloudSettings),
							typeof (GoogleSettings),
							typeof (HavenCoSettings),
							typeof (HaylixSettings),
							typeof (HitachiSettings),
							typeof (HostEuropeSettings),
							typeof (HPCloudSettings),
							typeof (HPHelionSettings),
							typeof (IDCFrontierSettings),
							typeof (LeoNovusSettings),
							typeof (LoggingOptions),
							typeof (MezeoSettings),
							typeof (MandicSettings),
							typeof (NirvanixSettings),
							typeof (OpenStackSettings),
							typeof (PhysicalFileSettings),
							typeof (ProxySettings),
							typeof (RackSpaceSettings),
							typeof (S3Settings),
							typeof (S3ChineseSettings),
							typeof (S3CompatibleSettings),
							typeof (S3ContainerSettings),
							typeof (ScalitySettings),
							typeof (SeewebSettings),
							typeof (SettingsCollection),
							typeof (SGSettings),
							typeof (SoftLayerSettings),
							typeof (SunSettings),
							typeof (ThinkOnSettings),
							typeof (TiscaliSettings),
							typeof (WalrusSettings),
						};
				}
				return s_types;
			}
		}

		public SolleToAccountSettings GetById(string id)
		{
			foreach (SolleToAccountSettings settings in CBSettingsCollection)
			{
				// The ID comparison ignores case. The first match wins when IDs repeat, and null
				// is returned when nothing matches.
				if (settings.Settings.ID.Equals(id, StringComparison.InvariantCultureIgnoreCase))
				{
					return settings;
				}
			}

			return null;
		}
	}
}
