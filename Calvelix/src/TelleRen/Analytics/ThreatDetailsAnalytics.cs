/*
 * Reports detected threats to a malware details endpoint in batches. From construction until
 * Dispose it observes ThreatAdded events on the event aggregator and maps each one to a
 * ThreatDetails. It groups them with BufferWithThrottle, using the time-based scheduler and the
 * configured inactivity gap, and sends each group. Sending first reads the stored country code,
 * then converts the batch to MalwareDetails and passes both to IMalwareDetailsClient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.API.Clients;
using Calvelix.API.Models;
using TelleRen.Analytics.Models;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using Calvelix.Infrastructure.Messaging.Reactive;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Utilities.Reactive;
using Calvelix.Utilities.Reactive.Scheduling;

namespace TelleRen.Analytics;

public class ThreatDetailsAnalytics : IDisposable
{
    private readonly AntivirusAnalyticsOptions _options;
    private readonly IEventAggregator _eventAggregator;
    private readonly IMalwareDetailsClient _malwareDetailsClient;
    private readonly IUnsecuredExternalUserDataRepository _unsecuredExternalUserDataRepository;
    private readonly IDisposable _subscriber;

    public ThreatDetailsAnalytics(AntivirusAnalyticsOptions options, IEventAggregator eventAggregator, IMalwareDetailsClient malwareDetailsClient, ISchedulerProvider schedulerProvider, IUnsecuredExternalUserDataRepository unsecuredExternalUserDataRepository)
    {
        _options = options;
        _eventAggregator = eventAggregator;
        _malwareDetailsClient = malwareDetailsClient;
        _unsecuredExternalUserDataRepository = unsecuredExternalUserDataRepository;
        // The subscription starts here, so events are captured only while this object lives; the
        // returned handle is kept so Dispose can end it.
        _subscriber = ObserveThreatDetails(schedulerProvider);
    }

    public void Dispose()
    {
        _subscriber?.Dispose();
    }

    private IDisposable ObserveThreatDetails(ISchedulerProvider schedulerProvider)
    {
        return _eventAggregator.Observe<ThreatAdded>()
            .Select(MapThreatDetails)
            .BufferWithThrottle(schedulerProvider.GetForTimeBaseOperations(), _options.ThreatDetailsInactivityGap)
            .SubscribeSafeAsync(SendThreatDetails);
    }

    private async Task SendThreatDetails(IList<ThreatDetails> threatDetails)
    {
        // The country code is fetched for every batch, so each send carries the value stored at
        // that moment.
        var countryCode = await _unsecuredExternalUserDataRepository.GetUnsecuredExternalUserDataCountryCode();
        var malwareDetails = MapMalwareDetails(threatDetails);
        await _malwareDetailsClient.SendMalwareDetails(countryCode, malwareDetails);
    }

    private static MalwareDetails[] MapMalwareDetails(IEnumerable<ThreatDetails> threatDetails)
    {
        return threatDetails.Select(ad => new MalwareDetails()
        {
            Name = ad.Name,
            ThreatType = ad.Type
        }).ToArray();
    }

    private static ThreatDetails MapThreatDetails(ThreatAdded threatAdded)
    {
        return new ThreatDetails(threatAdded.Name, threatAdded.Type);
    }
}
