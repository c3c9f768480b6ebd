using Calvelix.Domain.Feedback;
using Calvelix.Domain.Settings;
using NSubstitute;
using Xunit;

namespace Calvelix.Domain.Tests;

public class FeedbackTests
{
    [Fact]
    public async Task Postponing_skips_an_entry_already_rejected_without_text()
    {
        var (rejected, pending) = (Guid.NewGuid(), Guid.NewGuid());
        var settings = new UserSettings
        {
            FeedbackEntries = new List<FeedbackEntry>
            {
                new FeedbackEntry(rejected, "vpn", 0, null).AnswerRejectFeedback(2),
                new FeedbackEntry(pending, "app", 0, null),
            },
        };
        var api = Substitute.For<IFeedbackApi>();
        // The server returns no entries, so only the two stored ones take part.
        api.GetFeedbacks(Arg.Any<string>(), Arg.Any<CancellationToken>()).Returns(new List<FeedbackEntry>());
        // A substituted timer never fires, so nothing runs unless the test calls it.
        var feedback = new Feedback.Feedback(TimeSpan.FromMinutes(1), Substitute.For<Concurrency.ITimer>(), api, TestSettings.Over(settings));

        await feedback.PostponeFeedback();

        // Only the entry with no answer is postponed.
        await api.Received(1).PostponeFeedback(pending, Arg.Any<CancellationToken>());
        await api.DidNotReceive().PostponeFeedback(rejected, Arg.Any<CancellationToken>());
    }
}
