/*
 * Declares access to the current local time, UTC time and UTC offset time, today's date, and the
 * Unix start time.
 */
using System;

namespace Calvelix.Utilities.Timing;

public interface ITimeProvider
{
    DateTime Now();
    DateTime NowUtc();
    DateTimeOffset NowUtcWithOffset();
    DateTime Today();
    DateTime UnixStartTime();
}
