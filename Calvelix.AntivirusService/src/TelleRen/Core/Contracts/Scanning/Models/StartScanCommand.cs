/*
 * Immutable request to start a scan of a given type over the given paths, with an optional
 * schedule id and a missed-schedule flag.
 */
using System;

namespace TelleRen.Core.Contracts.Scanning.Models
{
	public class StartScanCommand {

		public StartScanCommand(ScanType type, string[] paths, int? scheduleId, bool isMissedSchedule)
		{
			Type = type;
			// A null paths argument is replaced with an empty array, as in ScanStarted.
			Paths = paths ?? Array.Empty<string>();
			ScheduleId = scheduleId;
			IsMissedSchedule = isMissedSchedule;
		}
		
		public ScanType Type { get; }
		public string[] Paths { get; }
		public int? ScheduleId { get; }
		public bool IsMissedSchedule { get; }
	}
}
