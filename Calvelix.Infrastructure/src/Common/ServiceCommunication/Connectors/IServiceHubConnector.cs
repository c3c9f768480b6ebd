/*
 * Contract for a service hub connection: callers start or restart it, read its state through
 * ConnectionStatus or the boolean checks, and subscribe to events for failures and status changes.
 */
using System;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.Common.ServiceCommunication.Events;
using Calvelix.Infrastructure.Common.ServiceCommunication.Models;

namespace Calvelix.Infrastructure.Common.ServiceCommunication.Connectors;

public interface IServiceHubConnector
{
    event EventHandler<ServiceConnectionFailed> ConnectionRestartFailed;
    event EventHandler<ServiceConnectionFailed> ConnectionStartFailed;
    /// <summary>
    /// A bool cannot express the Reconnecting state.
    /// </summary>
    event EventHandler<bool> ConnectionStatusChanged;
    event EventHandler<ServiceConnectionFailed> ReconnectFailed;
    ServiceConnectionStatus ConnectionStatus { get; }
    bool IsConnected();
    bool IsDisconnected();
    Task StartConnection();
    Task<Result> RestartConnectionAsync();
}
