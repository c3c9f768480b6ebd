/*
 * Contract for the engine connection: callers can ask whether a connection is possible, whether it
 * is up or in progress, and can request a reconnect. Connected, failed and disconnected outcomes
 * arrive as events.
 */
namespace TelleRen.Core.Contracts.EngineConnection;

public interface IAntivirusEngineConnector
{
    event EventHandler Connected;
    event EventHandler ConnectionFailed;
    event EventHandler Disconnected;

#pragma warning disable CA1716

    bool ShouldBeAbleToConnect();
    bool IsConnected();
    bool IsConnecting();
    Task Reconnect();

#pragma warning restore CA1716
}
