/*
 * Turns every failed connection to the antivirus engine into a corrupted-setup signal. The
 * constructor subscribes the instance to the event aggregator, and each
 * AntivirusEngineConnectionFailed it receives is answered by publishing one CorruptedSetupDetected
 * event.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Setup.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Setup.Managers
{
    public class AntivirusEngineCorruptionDetectionManager : IHandle<AntivirusEngineConnectionFailed>
    {
        private readonly IEventAggregator _eventAggregator;

        public AntivirusEngineCorruptionDetectionManager(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);
        }

        public async Task HandleAsync(AntivirusEngineConnectionFailed message, CancellationToken cancellationToken)
        {
            // The publish is not bound to the handler's token, so the handler's cancellation is
            // not handed on to this publish.
            await _eventAggregator.PublishAsync(new CorruptedSetupDetected(), CancellationToken.None);
        }
    }
}
