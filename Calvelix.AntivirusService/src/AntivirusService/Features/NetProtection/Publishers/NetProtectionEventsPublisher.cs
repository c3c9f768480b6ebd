/*
 * Turns the net-protection scanner's notifications into this service's own event types and hands
 * each one to PublishAndForget, which comes from AntivirusEventsPublisherBase. The constructor
 * subscribes one lambda to each scanner event, so the publisher does its work only when the
 * scanner raises those events and keeps no state of its own. Most handlers use a MapToEvent
 * overload that copies fields from the contract event into its EventsNs counterpart. The two pause
 * events instead wrap their raw argument directly.
 */
using System.Linq;
using Calvelix.AntivirusService.Common.Mappers;
using Calvelix.AntivirusService.Features.NetProtection.Mappers;
using Calvelix.AntivirusService.Messaging;
using TelleRen.Core.Contracts.NetProtection;
using EventsNs = Calvelix.AntivirusService.Features.NetProtection.Events;
using NetProtectionEventsNs = TelleRen.Core.Contracts.NetProtection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Publishers;

public class NetProtectionEventsPublisher : AntivirusEventsPublisherBase
{
    public NetProtectionEventsPublisher(IEventAggregator eventAggregator, INetProtectionScanner netProtectionNotifier)
        : base(eventAggregator)
    {
        // Each MapToEvent call is resolved by the compile-time type of e, so a new scanner event
        // needs its own overload below or this constructor will not compile.
        netProtectionNotifier.DomainBlocked += (_, e) => PublishAndForget(MapToEvent(e));
        netProtectionNotifier.FileBlocked += (_, e) => PublishAndForget(MapToEvent(e));
        netProtectionNotifier.InvalidCertificateDetected += (_, e) => PublishAndForget(MapToEvent(e));
        netProtectionNotifier.WebContentBlocked += (_, e) => PublishAndForget(MapToEvent(e));
        // Paused and PauseExtended supply a bare value rather than an event object, so that value
        // goes straight into PauseTime or ExtendTime without a mapper.
        netProtectionNotifier.Paused += (_, e) => PublishAndForget(new EventsNs.NetProtectionPaused {PauseTime = e});
        netProtectionNotifier.PauseExtended += (_, e) => PublishAndForget(new EventsNs.NetProtectionPauseExtended {ExtendTime = e});
        netProtectionNotifier.StartFailed += (_, e) => PublishAndForget(MapToEvent(e));
        netProtectionNotifier.StatusChanged += (_, e) => PublishAndForget(MapToEvent(e));
    }

    private static EventsNs.DomainBlocked MapToEvent(NetProtectionEventsNs.DomainBlocked domainBlacklisted)
    {
        return new EventsNs.DomainBlocked
        {
            Domain = domainBlacklisted.Domain,
            ProcessId = domainBlacklisted.ProcessId,
            ProcessPath = domainBlacklisted.ProcessPath
        };
    }

    private static EventsNs.FileBlocked MapToEvent(NetProtectionEventsNs.FileBlocked fileBlocked)
    {
        return new EventsNs.FileBlocked
        {
            ProcessPath = fileBlocked.ProcessPath,
            ProcessId = fileBlocked.ProcessId,
            ContentType = fileBlocked.ContentType,
            DetectionName = fileBlocked.DetectionName,
            FileSize = fileBlocked.FileSize,
            Url = fileBlocked.Url
        };
    }

    private static EventsNs.InvalidCertificateDetected MapToEvent(
        NetProtectionEventsNs.InvalidCertificateDetected invalidCertificateDetected)
    {
        return new EventsNs.InvalidCertificateDetected
        {
            ProcessPath = invalidCertificateDetected.ProcessPath,
            ProcessId = invalidCertificateDetected.ProcessId,
            CertificateDomain = invalidCertificateDetected.CertificateDomain,
            CertificateThumbprint = invalidCertificateDetected.CertificateThumbprint
        };
    }

    private static EventsNs.WebContentBlocked MapToEvent(NetProtectionEventsNs.WebContentBlocked webContentBlocked)
    {
        return new EventsNs.WebContentBlocked
        {
            ProcessId = webContentBlocked.ProcessId,
            ProcessPath = webContentBlocked.ProcessPath,
            Categories = webContentBlocked.Categories.Select(category => category.ToExternal()).ToArray(),
            Url = webContentBlocked.Url
        };
    }
    private static EventsNs.NetProtectionStartFailed MapToEvent(NetProtectionEventsNs.NetProtectionStartFailed netProtectionStartFailed)
    {
        return new EventsNs.NetProtectionStartFailed
        {
            Reason = netProtectionStartFailed.Reason.ToExternal(),
            Exception = netProtectionStartFailed.Exception,
        };
    }

    /// <summary>
    /// The scanner's StatusChanged is published as NetProtectionChanged; Status is copied as is,
    /// and only Reason is converted with ToExternal.
    /// </summary>
    private static EventsNs.NetProtectionChanged MapToEvent(NetProtectionEventsNs.NetProtectionStatusChanged e)
    {
        return new EventsNs.NetProtectionChanged
        {
            Status = e.Status,
            Reason = e.Reason.ToExternal(),
        };
    }
}
