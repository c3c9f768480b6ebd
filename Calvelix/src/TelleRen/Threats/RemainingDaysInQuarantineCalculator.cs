/*
 * Turns a threat's detection time into the text saying when quarantine auto-deletion will remove
 * it. It returns no text until both the retention period and the auto-delete start time are set.
 * The countdown starts at the later of detection and auto-delete start.
 */
using System;
using System.Globalization;
using Calvelix.Application.Resources;
using Calvelix.Utilities.Timing;

namespace TelleRen.Threats;

public class RemainingDaysInQuarantineCalculator : IRemainingDaysInQuarantineCalculator
{
	private readonly ITimeProvider _timeProvider;

	public TimeSpan? ThreatRetentionPeriod { get; set; }

	public DateTime? AutoDeleteStartedAt { get; set; }

	public RemainingDaysInQuarantineCalculator(ITimeProvider timeProvider)
	{
		_timeProvider = timeProvider;
	}

	public string? GetRemainingDays(DateTime foundDate)
	{
		if (AutoDeleteStartedAt is not DateTime autoDeleteStartedAt || ThreatRetentionPeriod is not TimeSpan threatRetentionPeriod)
		{
			return null;
		}
		double remainingDaysInQuarantine = GetRemainingDaysInQuarantine(foundDate, autoDeleteStartedAt, threatRetentionPeriod);
		// For example, a 30-day retention counted from 10.4 days ago leaves 19.6 days, which is
		// shown as 19 whole days.
		if (remainingDaysInQuarantine >= 2.0)
		{
			int wholeDays = (int)Math.Floor(remainingDaysInQuarantine);
			return string.Format(CultureInfo.InvariantCulture, Texts.Antivirus_Quarantine_ThreatDetailsAutoDeleteInMultipleDays, wholeDays);
		}
		DateTime deadline = foundDate.Date.Add(threatRetentionPeriod);
		// Below two days the text reads either today or one day. It reads today when the count is
		// zero, or when the detection date plus the retention period falls on the current UTC
		// date, even if some hours remain.
		if (remainingDaysInQuarantine == 0.0 || deadline.Date == _timeProvider.NowUtc().Date)
		{
			return Texts.Antivirus_Quarantine_ThreatDetailsAutoDeleteInToday;
		}
		return Texts.Antivirus_Quarantine_ThreatDetailsAutoDeleteInOneDay;
	}

	private double GetRemainingDaysInQuarantine(DateTime foundDate, DateTime autoDeleteStartedAt, TimeSpan threatRetentionPeriod)
	{
		DateTime countedFrom = ((foundDate < autoDeleteStartedAt) ? autoDeleteStartedAt : foundDate);
		TimeSpan elapsed = _timeProvider.NowUtc() - countedFrom;
		// The result is clamped at zero, so an overdue threat counts as zero rather than as a
		// negative number.
		return Math.Max((threatRetentionPeriod - elapsed).TotalDays, 0.0);
	}
}
