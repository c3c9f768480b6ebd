using Calvelix.Messaging;
using Xunit;

namespace Calvelix.Messaging.Tests;

public class EventAggregatorTests
{
    private record Ping(int Number) : IEvent;

    private record Other : IEvent;

    private class Recorder : IHandle<Ping>
    {
        private readonly string _name;
        private readonly List<string> _log;
        private readonly int _delayMs;
        private readonly bool _fail;

        public Recorder(string name, List<string> log, int delayMs = 0, bool fail = false)
        {
            _name = name;
            _log = log;
            _delayMs = delayMs;
            _fail = fail;
        }

        public async Task HandleAsync(Ping message, CancellationToken cancellationToken)
        {
            // The delay before logging makes a slow handler log last if handlers ran at the same
            // time, so the log order shows they run one after another.
            await Task.Delay(_delayMs, cancellationToken);
            lock (_log)
            {
                _log.Add($"{_name}:{message.Number}");
            }

            // The handler fails only after logging, so the log still shows it ran.
            if (_fail)
            {
                throw new InvalidOperationException("handler failed");
            }
        }
    }

    [Fact]
    public async Task Publish_reaches_subscribed_handler_only_for_its_message_and_not_after_unsubscribe()
    {
        var log = new List<string>();
        var aggregator = new EventAggregator();
        var handler = new Recorder("a", log);
        aggregator.Subscribe(handler, weakReference: false);

        await aggregator.PublishAsync(new Ping(1));
        // No handler takes Other, so this publish must add nothing to the log.
        await aggregator.PublishAsync(new Other());
        aggregator.Unsubscribe(handler);
        await aggregator.PublishAsync(new Ping(2));

        Assert.Equal(["a:1"], log);
    }

    [Fact]
    public async Task Handlers_run_one_after_another_in_order_and_a_failing_one_does_not_stop_the_rest()
    {
        var log = new List<string>();
        var aggregator = new EventAggregator();
        var slow = new Recorder("slow", log, delayMs: 100, fail: true);
        var fast = new Recorder("fast", log);
        aggregator.Subscribe(slow, weakReference: false);
        aggregator.Subscribe(fast, weakReference: false);

        // The slow handler throws, yet the await completes and the fast handler still logs.
        await aggregator.PublishAsync(new Ping(1));
        await aggregator.PublishAsync(new Ping(2));

        Assert.Equal(["slow:1", "fast:1", "slow:2", "fast:2"], log);
    }
}
