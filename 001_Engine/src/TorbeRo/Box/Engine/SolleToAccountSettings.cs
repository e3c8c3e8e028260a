/*
 * Pairs one account's settings with its bucket, destination and a change flag, and can copy
 * itself.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Box.Engine
{
	[System.Reflection.Obfuscation]
	public class SolleToAccountSettings : ICloneable
	{
		/// <summary>
		/// New instances start flagged as changed, and Clone carries the flag over.
		/// </summary>
		public bool StatusChanged = true;

		public Settings Settings { get; set; }

		public string BucketName { get; set; }

		public Guid DestinationID { get; set; }

		public string DestinationName { get; set; }

		/// <summary>
		/// Settings is copied through its own Clone rather than shared, so a null Settings throws
		/// here.
		/// </summary>
		public object Clone()
		{
			return new SolleToAccountSettings
				{
					Settings = (Settings)Settings.Clone(),
					BucketName = BucketName,
					StatusChanged = StatusChanged,
					DestinationID = DestinationID,
					DestinationName = DestinationName
				};
		}
	}
}
