/*
 * Reconciles the antivirus engine's quarantine with the threat records in the repository. When the
 * engine connects, it finds quarantine items whose item name matches no stored quarantine id. It
 * publishes one UnsynchronizedThreatDetected event per such item, and every event is attributed to
 * the realtime scan. After a successful setup whose reason is voucher claim, it deletes all stored
 * threats and announces LeftoverThreatsRemoved.
 */
using System.Threading;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Setup.Events;
using TelleRen.Core.Common;
using TelleRen.Core.Contracts.Setup;
using TelleRen.Core.EndPointProtection.Clients;
using TelleRen.Persistence.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Managers;

public class QuarantinedThreatsSynchronizer :
    IHandle<AntivirusEngineConnected>,
    IHandle<SetupFinished>
{
    private readonly IThreatRepository _threatRepository;
    private readonly IQuarantineClient _quarantineClient;
    private readonly IScanRepository _scanRepository;
    private readonly IEventAggregator _eventAggregator;

    public QuarantinedThreatsSynchronizer(
        IThreatRepository threatRepository,
        IQuarantineClient quarantineClient,
        IScanRepository scanRepository,
        IEventAggregator eventAggregator)
    {
        _threatRepository = threatRepository;
        _quarantineClient = quarantineClient;
        _scanRepository = scanRepository;
        _eventAggregator = eventAggregator;
        _eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        // These stored ids are compared with each quarantine item's QuaItemName to find items the
        // repository does not know.
        var threatQuarantineIds = await _threatRepository.GetThreatQuarantineIds();
        var threatsInQuarantine = await _quarantineClient.GetItems();
        // Each item is checked by a linear scan of the stored ids, so cost grows with both list
        // sizes; ToArray runs the filter once before publishing.
        var notSynchronizedThreats = threatsInQuarantine
            .Where(threatInQuarantine => !IsThreatAdded(threatQuarantineIds, threatInQuarantine))
            .ToArray();

        await PublishNotSynchronizedThreatsDetected(notSynchronizedThreats);
    }

    public async Task HandleAsync(SetupFinished message, CancellationToken cancellationToken)
    {
        // A failed setup leaves the stored threats untouched.
        if (message.WasSuccess is false)
        {
            return;
        }

        // Setups with any other reason return here; only a voucher claim wipes the stored threats.
        if (message.SetupReason is not SetupReason.VoucherClaim)
        {
            return;
        }

        await _threatRepository.RemoveAllThreats();
        // The event is published with CancellationToken.None, so the handler's token is not
        // forwarded once the threats are gone.
        await _eventAggregator.PublishAsync(new LeftoverThreatsRemoved(), CancellationToken.None);
    }

    private async Task PublishNotSynchronizedThreatsDetected(IEnumerable<QuarantineItem> notSynchronizedThreats)
    {
        // The realtime scan is ensured once before the loop, even when there are no unsynchronized
        // items, and its id is shared by every event.
        int realtimeScanId = await _scanRepository.EnsureRealtimeScanExists();
        foreach (var threat in notSynchronizedThreats)
        {
            // Each publish is awaited before the next, so events go out in the order of the
            // quarantine list.
            await PublishNotSynchronizedThreatDetected(threat, realtimeScanId);
        }
    }

    private async Task PublishNotSynchronizedThreatDetected(QuarantineItem notSynchronizedThreat, int scanId)
    {
        // The threat type is derived by parsing the malware name. Other fields are copied directly
        // from the quarantine item.
        await _eventAggregator.PublishAsync(new UnsynchronizedThreatDetected
        {
            ScanId = scanId,
            FoundDate = notSynchronizedThreat.UtcTime,
            Name = notSynchronizedThreat.Malware,
            Type = ThreatTypeParser.Parse(notSynchronizedThreat.Malware),
            Path = notSynchronizedThreat.OriginalPath,
            QuarantineItemId = notSynchronizedThreat.QuaItemName,
            Sha256 = notSynchronizedThreat.Sha256
        });
    }

    private static bool IsThreatAdded(
        IEnumerable<string> quarantineItemIdsInDb,
        QuarantineItem quarantineItem)
    {
        // The match uses exact, case-sensitive string equality; an item counts as added if any
        // stored id matches it.
        return quarantineItemIdsInDb.Any(quarantineItemInDb => quarantineItemInDb == quarantineItem.QuaItemName);
    }
}
