/*
 * Serves the settings hub contract. Service-settings queries and the root-certificate commands are
 * sent through MediatR to their handlers. The subscription expiration date is written straight to
 * the repository and then announced with an event.
 */
using MediatR;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Contracts.Settings.Hubs;
using Calvelix.AntivirusService.Features.Settings.Commands;
using Calvelix.AntivirusService.Features.Settings.Queries;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Settings.Hubs;

public class SettingsHub : ISettingsHubServer
{
    private readonly ISender _requestSender;
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
    private readonly IEventAggregator _eventAggregator;

    public SettingsHub(
        IEventAggregator eventAggregator,
        IAntivirusSettingsRepository antivirusSettingsRepository,
        ISender requestSender)
    {
        _eventAggregator = eventAggregator;
        _antivirusSettingsRepository = antivirusSettingsRepository;
        _requestSender = requestSender;
    }

    /// <summary>
    /// Dispatched to ServiceSettingsQueriesHandler, which returns the stored IsNewService flag.
    /// </summary>
    public async Task<bool> IsNewAntivirusService()
    {
        return await _requestSender.Send(new IsNewAntivirusServiceQuery());
    }

    /// <summary>
    /// Also served by ServiceSettingsQueriesHandler, from the stored CurrentVersionFirstStartTime.
    /// </summary>
    public async Task<DateTime?> GetCurrentVersionFirstStartDate()
    {
        return await _requestSender.Send(new CurrentVersionFirstStartTimeQuery());
    }

    public async Task SetSubscriptionExpirationDate(DateTime? expiresAt)
    {
        await _antivirusSettingsRepository.SaveAntivirusSubscriptionExpirationDate(expiresAt);
        // The event is published only after the save completes, and it is published without a
        // cancellation token.
        await _eventAggregator.PublishAsync(new AntivirusSubscriptionExpirationDateChanged());
    }

    public async Task ApproveRootCertificate()
    {
        // Approval persists the flag and raises an event in RootCertificateCommandsHandler, while
        // rejection there only raises an event.
        await _requestSender.Send(new ApproveRootCertificateCommand());
    }

    public async Task RejectRootCertificate()
    {
        await _requestSender.Send(new RejectRootCertificateCommand());
    }
}
