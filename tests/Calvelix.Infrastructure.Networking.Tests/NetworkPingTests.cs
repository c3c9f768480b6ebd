using System.Net.NetworkInformation;
using Calvelix.Infrastructure.Networking.NetworkPing;
using Calvelix.Infrastructure.Networking.NetworkPing.Models;
using Calvelix.Infrastructure.Networking.NetworkPing.Options;
using FluentResults;
using Xunit;

namespace Calvelix.Infrastructure.Networking.Tests;

public class NetworkPingTests
{
    [Fact]
    public async Task Ping_rounds_use_the_timeout_of_their_index_and_stop_at_the_first_host_that_answers()
    {
        var wrapper = new FakePingWrapper(answersFromRound: 3, answeringHost: "10.0.0.2");
        var options = new NetworkPingWithRetriesOptions
        {
            PingHosts = ["10.0.0.1", "10.0.0.2"],
            PingRetries = 5,
            PingTimeouts = [TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2)]
        };

        var result = await new NetworkPinger(wrapper).PingMultipleWithRetriesAsync(options, CancellationToken.None);

        Assert.True(result.IsSuccess);
        Assert.Equal(IPStatus.Success, result.Value.Status);
        // Three rounds of two pings: the first uses 1 s, later rounds reuse the last listed 2 s,
        // and the third round ends with the answer.
        Assert.Equal([1, 1, 2, 2, 2, 2], wrapper.Timeouts.Select(t => (int)t.TotalSeconds));
    }

    [Fact]
    public async Task Pings_fail_after_the_last_retry_when_no_host_answers()
    {
        var wrapper = new FakePingWrapper(answersFromRound: int.MaxValue, answeringHost: "10.0.0.1");
        // With no timeouts listed, each ping falls back to 5 seconds.
        var options = new NetworkPingWithRetriesOptions { PingHosts = ["10.0.0.1"], PingRetries = 2, PingTimeouts = [] };

        var result = await new NetworkPinger(wrapper).PingMultipleWithRetriesAsync(options, CancellationToken.None);

        Assert.True(result.IsFailed);
        // Two retries mean three rounds of the single host.
        Assert.Equal(3, wrapper.Timeouts.Count);
        Assert.All(wrapper.Timeouts, t => Assert.Equal(TimeSpan.FromSeconds(5), t));
    }

    /// <summary>
    /// Times out every ping until the given round (counted per ping of the answering host), then
    /// that host answers.
    /// </summary>
    private class FakePingWrapper(int answersFromRound, string answeringHost) : IPingWrapper
    {
        private int _round;

        public List<TimeSpan> Timeouts { get; } = [];

        public Task<Result<PingResponse>> PingAsync(string host, TimeSpan timeout, CancellationToken cancellationToken)
        {
            // Locked so concurrent pings record safely and each advances the round only once.
            lock (Timeouts)
            {
                Timeouts.Add(timeout);
                // Only pings of the answering host advance the round count.
                var answers = host == answeringHost && ++_round >= answersFromRound;
                return Task.FromResult(Result.Ok(new PingResponse { Status = answers ? IPStatus.Success : IPStatus.TimedOut }));
            }
        }
    }
}
