/*
 * Links a quarantine entry's id to the file's original path. Unlike the other events, both
 * properties can be changed.
 */
namespace TelleRen.Core.Contracts.Quarantine.Events
{
	public class ThreatFileQuarantined
	{
		public ThreatFileQuarantined(string id, string originalPath)
		{
			Id = id;
			OriginalPath = originalPath;
		}


		public string Id { get; set; }

		public string OriginalPath { get; set; }
	}
}
