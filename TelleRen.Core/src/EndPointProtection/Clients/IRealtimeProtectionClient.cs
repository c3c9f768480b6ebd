using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface IRealtimeProtectionClient
{
    Task<bool> IsOn();
    /// <summary>
    /// Permanent disabling is reported apart from IsOn, so a stopped engine and a permanently
    /// disabled one can be told apart.
    /// </summary>
    Task<bool> IsPermanentlyDisabled();
    Task Start();
    Task Stop();
    Task DisablePermanently();
    Task EnablePermanently();
    Task ResetStatistics();
    Task<RtpScanCounters> GetStatistics();
}

public interface IRealtimeProtectionNotifier
{
    event EventHandler<BehaviorDetection> BehaviorThreatFound;
    event EventHandler<RtpFileAccessItem> FileAccessBlocked;
    event EventHandler<ProtectionStatus> StatusChanged;
    event EventHandler<RtpScanItem> ThreatFound;
}
