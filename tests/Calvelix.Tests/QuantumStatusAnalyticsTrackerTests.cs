using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Utilities.Timing;
using Calvelix.VPN;
using Calvelix.VPN.VpnSessionStatistics.Trackers;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using Calvelix.Vpn.VpnSessionStatistics.Trackers;
using NSubstitute;

namespace Calvelix.Tests;

/// <summary>
/// The session's post-quantum total counts each on-interval once: a second "off" message, a
/// connection error or the session end after it is off add nothing more.
/// </summary>
public class QuantumStatusAnalyticsTrackerTests
{
    private static readonly DateTimeOffset Start = new(2024, 1, 1, 10, 0, 0, TimeSpan.Zero);
    private readonly VpnSessionStatistics _statistics = new() { ConnectedProtocol = "wireguard" };
    private readonly ITimeProvider _clock = Substitute.For<ITimeProvider>();
    private readonly QuantumStatusAnalyticsTracker _tracker;

    public QuantumStatusAnalyticsTrackerTests()
    {
        var repository = Substitute.For<IVpnSessionAnalyticsRepository>();
        repository.UpdateStatistics("s1", Arg.Do<Action<VpnSessionStatistics>>(update => update(_statistics)));
        var session = Substitute.For<ISessionAnalyticsTracker>();
        session.SessionId.Returns("s1");
        _tracker = new QuantumStatusAnalyticsTracker(repository, session, _clock, Substitute.For<IExperimentStorage>(),
            new WireguardOptions { IsPostQuantumSecureEnabled = true });
    }

    [Fact]
    public async Task Each_on_interval_is_added_to_the_total_once()
    {
        await PostQuantum(true, 0);
        await PostQuantum(false, 10);
        await PostQuantum(false, 20);
        await _tracker.HandleAsync(new VpnErrorOccurredOnConnectionAttempt { VpnProtocol = VpnProtocol.WireGuard }, default);
        await _tracker.HandleAsync(new AnalyticsSessionBeforeFinished { SessionId = "s1", AnalyticsLabel = "", FinishedAt = Start.AddMinutes(30) }, default);

        Assert.Equal(TimeSpan.FromMinutes(10), _statistics.QuantumEncryptionEstablishedTotalDuration);
        Assert.Equal(Start, _statistics.LastQuantumEncryptionEstablishedOffset);
    }

    [Fact]
    public async Task An_interval_still_on_is_added_at_the_session_end_once_after_a_connection_error()
    {
        await PostQuantum(true, 0);
        _clock.NowUtcWithOffset().Returns(Start.AddMinutes(20));
        await _tracker.HandleAsync(new VpnErrorOccurredOnConnectionAttempt { VpnProtocol = VpnProtocol.WireGuard }, default);
        await _tracker.HandleAsync(new AnalyticsSessionBeforeFinished { SessionId = "s1", AnalyticsLabel = "", FinishedAt = Start.AddMinutes(30) }, default);

        Assert.Equal(TimeSpan.FromMinutes(20), _statistics.QuantumEncryptionEstablishedTotalDuration);
    }

    private Task PostQuantum(bool isEnabled, int minute)
    {
        _clock.NowUtcWithOffset().Returns(Start.AddMinutes(minute));
        return _tracker.HandleAsync(new PostQuantumStateChanged { IsPostQuantumSecureEnabled = isEnabled }, default);
    }
}
