using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Application.ServerIncident.Events;
using Calvelix.Domain;
using Calvelix.Domain.ServerIncident;

namespace Calvelix.Application.ServerIncident;

/// <summary>
/// Reads the server incident status at startup, keeps it for screens opened later and announces it
/// to the screens already open.
/// </summary>
public class ServerIncidentInfoProvider : IServerIncidentInfoProvider, IInitialization
{
    /// <summary>
    /// Static, so every instance logs under this class's name.
    /// </summary>
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IServerIncident _serverIncident;
    private readonly IEventAggregator _eventAggregator;

    public ServerIncidentInfoProvider(IServerIncident serverIncident, IEventAggregator eventAggregator)
    {
        _serverIncident = serverIncident;
        _eventAggregator = eventAggregator;
    }

    public string StatusMessage { get; private set; } = string.Empty;

    public async Task Initialize()
    {
        try
        {
            // A null status becomes an empty string, so StatusMessage is never null.
            StatusMessage = await _serverIncident.GetServerIncidentStatus() ?? string.Empty;
        }
        catch (Exception e)
        {
            _logger.Warn(e, "Failed to read the server incident status.");
            // On failure StatusMessage keeps its previous value and nothing is published, so open
            // screens keep what they already show.
            return;
        }

        // Published even when the status is empty, and only after StatusMessage is set, so
        // handlers reading the property see the same value.
        await _eventAggregator.PublishOnUIThreadAsync(new ServerIncidentStatusChanged(StatusMessage));
    }
}
