using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;
using NSubstitute;

namespace Calvelix.Infrastructure.Tests;

public class SdnFeatureRunnerTests
{
    [Fact]
    public async Task RunCancelledDuringTurnOnDoesNotStartSelfHealTimer()
    {
        var timer = Substitute.For<ITimerObsolete>();
        var runner = new SdnFeatureRunner(timer, Substitute.For<IIdacServiceClient>(), new SdnOptions());
        using var cts = new CancellationTokenSource();
        var feature = Substitute.For<ISdnFeature>();
        // TurnOn cancels the token itself and then returns a cancelled task. This way the
        // cancellation arrives in the middle of turning on, not before it starts.
        feature.TurnOn(Arg.Any<Location>(), Arg.Any<CancellationToken>()).Returns(_ =>
        {
            cts.Cancel();
            return Task.FromCanceled(cts.Token);
        });

        // The run is awaited directly, so the runner must absorb the cancellation rather than
        // rethrow it.
        await runner.StartSdnFeature(feature, null!, cts.Token);

        timer.DidNotReceiveWithAnyArgs().Start(default, default!, default);
    }
}
