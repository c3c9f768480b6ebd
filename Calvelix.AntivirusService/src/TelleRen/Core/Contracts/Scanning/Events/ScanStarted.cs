/*
 * Read-only event that records which paths a scan covers, its type, its optional schedule id, and
 * its start time.
 */
using System;
using TelleRen.Core.Contracts.Scanning.Models;

namespace TelleRen.Core.Contracts.Scanning.Events
{
	public class ScanStarted {
		
		public ScanStarted(string[] paths, ScanType type, int? scheduleId, DateTime startedAt)
		{
			// A null paths argument becomes an empty array, so Paths is never null.
			Paths = paths ?? Array.Empty<string>();
			Type = type;
			ScheduleId = scheduleId;
			StartedAt = startedAt;
		}
		
		public string[] Paths { get; }
		public ScanType Type { get; }
		public int? ScheduleId { get; }
		public DateTime StartedAt { get; }
	}
}
