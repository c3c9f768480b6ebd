/*
 * Relays device-arrival notifications from the system events service to this class's own
 * ExternalDeviceConnected event, and reads or sets whether the USB notifier is active. The
 * connected client is requested once in the constructor, which also hands it the subscribe and
 * unsubscribe pair.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public class ExternalDeviceEppClient : IExternalDeviceClient, IExternalDeviceNotifier
{
    public event EventHandler<UsbDeviceItem> ExternalDeviceConnected;

    private readonly ConnectedClient<ISystemEvents> _client;

    public ExternalDeviceEppClient(IConnectedClientProvider clientProvider)
    {
        _client = clientProvider.ForSystemEvents();
        // The only place the handler attach and detach methods are given to the client; every +=
        // in Subscribe needs a matching -= in Unsubscribe.
        _client.WithConnectionActions(Subscribe, Unsubscribe);
    }

    public async Task<bool> IsExternalDeviceNotificationTurnedOn()
    {
        return await _client.Get(c => c.UsbNotifierActive);
    }

    public async Task ConfigureExternalDeviceNotification(bool shouldNotify)
    {
        await _client.Execute(c => c.UsbNotifierActive = shouldNotify);
    }

    private void Subscribe(ISystemEvents systemEvents)
    {
        systemEvents.DeviceArrival += OnDeviceArrival;
    }

    private void Unsubscribe(ISystemEvents systemEvents)
    {
        systemEvents.DeviceArrival -= OnDeviceArrival;
    }

    private void OnDeviceArrival(object sender, UsbDeviceItem device)
    {
        ExternalDeviceConnected?.Invoke(this, device);
    }
}
