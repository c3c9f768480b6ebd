/*
 * Wraps time queries: local now, UTC now, UTC with offset, today, and the Unix start time.
 */
using System;

namespace Calvelix.Utilities.Timing
{
    public interface ITimeProvider
    {
        DateTime Now();
        DateTime NowUtc();
        DateTimeOffset NowUtcWithOffset();
        DateTime Today();
        DateTime UnixStartTime();
    }
}
