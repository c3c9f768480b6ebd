/*
 * Holds read-only statistics for a completed scan: the end time, how long it ran, the counts of
 * files and threats, and whether it was cancelled.
 */
using System;
using TelleRen.Core.Contracts.Scanning.Models;

namespace TelleRen.Core.Contracts.Scanning.Events
{
	public class ScanFinished
	{
		/// <summary>
		/// Both counts are long, which matches the running file count in ScanStatisticsChanged.
		/// </summary>
		public ScanFinished(DateTime finishedAt, TimeSpan timePassed, long filesScannedCount, long threatsCount, bool wasCancelled)
		{
			FinishedAt = finishedAt;
			TimePassed = timePassed;
			FilesScannedCount = filesScannedCount;
			ThreatsCount = threatsCount;
			WasCancelled = wasCancelled;
		}
		
		public DateTime FinishedAt { get; }
		public TimeSpan TimePassed { get; }
		public long FilesScannedCount { get; }
		public long ThreatsCount { get; }
		public bool WasCancelled { get; }
	}
}
