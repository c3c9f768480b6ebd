/*
 * Holds one detected threat as a read-only event: the file path, threat name and type, the
 * detection time, and whether realtime protection found it.
 */
using System;

namespace TelleRen.Core.Contracts.Common.Events
{
	public class ThreatFound
	{
		public ThreatFound(string filePath, string threatName, string threatType, DateTime foundTimeUtc, bool foundByRealtimeProtection)
		{
			FilePath = filePath;
			ThreatName = threatName;
			ThreatType = threatType;
			FoundTimeUtc = foundTimeUtc;
			FoundByRealtimeProtection = foundByRealtimeProtection;
		}

		public string FilePath { get; }
		public string ThreatName { get; }
		public string ThreatType { get; }
		/// <summary>
		/// Stored exactly as passed in. The constructor does not check or convert the DateTime's
		/// Kind.
		/// </summary>
		public DateTime FoundTimeUtc { get; }
		public bool FoundByRealtimeProtection { get; }
	}
}
