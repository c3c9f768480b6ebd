using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Xunit;

namespace Calvelix.Utilities.Tests;

public class SchedulingTests
{
    [Fact]
    public void Delayed_trigger_starts_after_the_whole_delay()
    {
        var before = DateTimeOffset.UtcNow;

        var start = new TriggerFactory().CreateDelayedTrigger(TimeSpan.FromSeconds(90)).StartTimeUtc;

        // Bounds taken before and after the call, so all 90 s of the delay must lie before the
        // start.
        Assert.InRange(start, before.AddSeconds(90), DateTimeOffset.UtcNow.AddSeconds(90));
    }
}
