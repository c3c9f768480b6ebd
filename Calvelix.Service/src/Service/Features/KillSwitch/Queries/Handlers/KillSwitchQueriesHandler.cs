/*
 * Answers the MediatR IsKillSwitchEnabledQuery by reading the persisted kill switch flag through
 * IKillSwitch. It reports the stored setting, not whether the firewall is blocking traffic right
 * now, which IsInternetKillEnabled reports.
 */
using MediatR;
using Calvelix.Service.Features.KillSwitch.Queries;

namespace Calvelix.Service.Features.KillSwitch.Queries.Handlers;

public class KillSwitchQueriesHandler :
    IRequestHandler<IsKillSwitchEnabledQuery, bool>
{
    private readonly IKillSwitch _internetKillSwitchManager;

    public KillSwitchQueriesHandler(IKillSwitch internetKillSwitchManager)
    {
        _internetKillSwitchManager = internetKillSwitchManager;
    }

    public async Task<bool> Handle(IsKillSwitchEnabledQuery request, CancellationToken cancellationToken)
    {
        var isKillSwitchEnabled = await _internetKillSwitchManager.IsKillSwitchEnabled();

        return isKillSwitchEnabled;
    }
}
