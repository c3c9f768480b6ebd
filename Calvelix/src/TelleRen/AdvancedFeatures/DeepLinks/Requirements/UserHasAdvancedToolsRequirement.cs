/*
 * Deep-link gate that passes only when some advanced tool is available. On failure it falls back
 * to navigating to the antivirus main router.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using TelleRen.AdvancedFeatures.Queries;
using Calvelix.Common.DeepLinks.Requirements;
using Calvelix.Common.Routing.Services;
using Calvelix.Routing.Models;

namespace TelleRen.AdvancedFeatures.DeepLinks.Requirements;

public class UserHasAdvancedToolsRequirement : IDeepLinkRequirement
{
    private readonly IAppNavigator _appNavigator;
    private readonly IMediator _mediator;

    public UserHasAdvancedToolsRequirement(
        IMediator mediator,
        IAppNavigator appNavigator)
    {
        _mediator = mediator;
        _appNavigator = appNavigator;
    }

    public async Task<bool> IsSatisfied()
    {
        // The query is answered by AdvancedToolsQueryHandler: true if webcam protection is
        // supported or the email scam checker is available.
        return await _mediator.Send(new AnyAdvancedToolsAvailableQuery());
    }

    public Task FallbackAction()
    {
        // Opens the router itself rather than the advanced features screen, so the user lands on
        // the antivirus main area.
        return _appNavigator.GoToRouter(RouterType.AntivirusMain);
    }
}
