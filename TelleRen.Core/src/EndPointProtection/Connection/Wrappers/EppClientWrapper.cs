using System;
using Dalrotia.EndpointProtection;
using MessageRpc.Net;

namespace TelleRen.Core.EndPointProtection.Connection.Wrappers;

/// <summary>
/// Wraps the SDK client so that its connect and disconnect notifications carry this wrapper.
/// </summary>
public class EppClientWrapper : IEppClient
{
    private readonly EppClient _client;
    private bool _isDisposed;

    public EppClientWrapper(EppClient client)
    {
        _client = client;
        _client.OnConnected += (_, _) => OnConnected?.Invoke(this);
        _client.OnDisconnect += (_, _) => OnDisconnected?.Invoke(this);
    }

    public event Action<IEppClient>? OnConnected;

    public event Action<IEppClient>? OnDisconnected;

    public IMessenger Messenger => _client.Messenger;

    /// <summary>
    /// A disposed client cannot connect again; the connection makes a new one.
    /// </summary>
    public bool CanConnect => !_isDisposed;

    public bool IsConnected() => !_isDisposed && _client.IsConnected();

    public void Connect(int timeoutMs)
    {
        ObjectDisposedException.ThrowIf(_isDisposed, this);
        _client.Connect(timeoutMs);
    }

    public void Dispose()
    {
        if (_isDisposed)
        {
            return;
        }

        _client.Dispose();
        _isDisposed = true;
    }
}

public class EppClientFactory : IEppClientFactory
{
    private readonly EppInstallerOptions _installerOptions;

    public EppClientFactory(EppInstallerOptions installerOptions)
    {
        _installerOptions = installerOptions;
    }

    /// <summary>
    /// The engine keeps its data in the application data directory the installer was given.
    /// </summary>
    public IEppClient Create()
    {
        return new EppClientWrapper(new EppClient(_installerOptions.AppDataDirectoryPath));
    }
}
