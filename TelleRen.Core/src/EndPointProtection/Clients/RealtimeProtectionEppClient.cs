/*
 * Controls real-time protection and forwards its four service events as events of this class.
 * Start and ResetStatistics go through plain Execute, while Stop and the permanent disable and
 * enable calls go through ExecuteWithUac, so calls that turn protection off or change its
 * persistent state take a separate path from the rest. The connected client is requested in the
 * constructor and given the Subscribe and Unsubscribe pair there.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public class RealtimeProtectionEppClient : IRealtimeProtectionClient, IRealtimeProtectionNotifier
{
    public event EventHandler<BehaviorDetection> BehaviorThreatFound;
    public event EventHandler<RtpFileAccessItem> FileAccessBlocked;
    public event EventHandler<ProtectionStatus> StatusChanged;
    public event EventHandler<RtpScanItem> ThreatFound;

    private readonly ConnectedClient<IRealTimeProtection> _client;

    public RealtimeProtectionEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForRealtimeProtection();
        _client.WithConnectionActions(Subscribe, Unsubscribe);
    }

    public async Task<bool> IsOn()
    {
        return await _client.Get(c => c.IsActive());
    }

    public async Task<bool> IsPermanentlyDisabled()
    {
        return await _client.Get(c => c.IsProtectionPermanentlyDisabled());
    }

    public async Task Start()
    {
        await _client.Execute(c => c.StartProtection());
    }

    public async Task Stop()
    {
        // Stop, unlike Start, uses the UAC variant, so starting and stopping take different
        // execution paths.
        await _client.ExecuteWithUac(c => c.StopProtection());
    }

    public async Task DisablePermanently()
    {
        await _client.ExecuteWithUac(c => c.DisableProtectionPermanently());
    }

    public async Task EnablePermanently()
    {
        await _client.ExecuteWithUac(c => c.EnableProtectionPermanently());
    }

    public async Task ResetStatistics()
    {
        await _client.Execute(c => c.ResetScanCounters());
    }

    public async Task<RtpScanCounters> GetStatistics()
    {
        return await _client.Get(c => c.GetScanCounters());
    }

    private void Subscribe(IRealTimeProtection client)
    {
        client.StatusChanged += OnStatusChanged;
        // The service's malware event feeds ThreatFound and its behavior event feeds
        // BehaviorThreatFound, so event names differ between the service and this class.
        client.OnMalwareDetected += OnThreatFound;
        client.OnBehaviorDetection += OnBehaviorDetection;
        client.OnFileAccessBlocked += OnFileAccessBlocked;
    }

    private void Unsubscribe(IRealTimeProtection client)
    {
        // Must mirror Subscribe exactly, or a handler stays attached to the service object after
        // detaching.
        client.StatusChanged -= OnStatusChanged;
        client.OnMalwareDetected -= OnThreatFound;
        client.OnBehaviorDetection -= OnBehaviorDetection;
        client.OnFileAccessBlocked -= OnFileAccessBlocked;
    }

    private void OnStatusChanged(object sender, ProtectionStatus e)
    {
        // With no subscriber the status change is dropped; subscribers see this class, not the
        // service, as sender.
        StatusChanged?.Invoke(this, e);
    }

    private void OnThreatFound(object sender, RtpScanItem e)
    {
        ThreatFound?.Invoke(this, e);
    }

    private void OnBehaviorDetection(object sender, BehaviorDetection e)
    {
        BehaviorThreatFound?.Invoke(this, e);
    }

    private void OnFileAccessBlocked(object sender, RtpFileAccessItem e)
    {
        FileAccessBlocked?.Invoke(this, e);
    }
}
