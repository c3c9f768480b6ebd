/*
 * Answers a MediatR query for whether external-device notifications are turned on. It asks the
 * device configurator and wraps the returned boolean in the contract model. The handler reads
 * nothing from the query object and does not pass on the cancellation token.
 */
using System.Threading.Tasks;
using MediatR;
using TelleRen.Core.Contracts.ExternalDevices;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Queries.Handlers;

public class ExternalDeviceNotificationStatusQueryHandler :
    IRequestHandler<ExternalDeviceNotificationStatusQuery, ExternalDeviceNotificationStatus>
{
    private readonly IExternalDeviceConfigurator _externalDeviceConfigurator;

    public ExternalDeviceNotificationStatusQueryHandler(IExternalDeviceConfigurator externalDeviceConfigurator)
    {
        _externalDeviceConfigurator = externalDeviceConfigurator;
    }

    public async Task<ExternalDeviceNotificationStatus> Handle(ExternalDeviceNotificationStatusQuery request,
        CancellationToken cancellationToken)
    {
        // The configurator's answer is returned unchanged as IsNotificationsOn.
        bool isNotificationTurnedOn = await _externalDeviceConfigurator.IsExternalDeviceNotificationTurnedOn();
        return new ExternalDeviceNotificationStatus
        {
            IsNotificationsOn = isNotificationTurnedOn
        };
    }
}
