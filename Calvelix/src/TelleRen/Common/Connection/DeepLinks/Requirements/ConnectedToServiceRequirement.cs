/*
 * Deep-link requirement that passes only while the antivirus hub connection is up. When it fails,
 * the fallback sends the user to the antivirus main router instead of following the link.
 */
using Calvelix.Common.DeepLinks.Requirements;
using Calvelix.Common.Routing.Services;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Routing.Models;

namespace TelleRen.Common.Connection.DeepLinks.Requirements;

public class ConnectedToServiceRequirement : IDeepLinkRequirement
{
    private readonly IAntivirusHubConnectionManager _connectionManager;
    private readonly IAppNavigator _appNavigator;

    public ConnectedToServiceRequirement(IAntivirusHubConnectionManager connectionManager, IAppNavigator appNavigator)
    {
        _connectionManager = connectionManager;
        _appNavigator = appNavigator;
    }

    public Task<bool> IsSatisfied()
        => Task.FromResult(_connectionManager.IsConnected());

    public Task FallbackAction()
        => _appNavigator.GoToRouter(RouterType.AntivirusMain);
}
