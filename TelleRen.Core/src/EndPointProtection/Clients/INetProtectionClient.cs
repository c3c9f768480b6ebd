using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface INetProtectionClient
{
    /// <summary>
    /// Must complete before the scanner counts as initialized; Start and Stop also serve for
    /// pausing.
    /// </summary>
    Task Initialize();
    Task Start();
    Task Stop();
    Task<bool> IsOn();
}

public interface INetProtectionNotifier
{
    event EventHandler<InfoOnDomainBlacklisted> DomainBlacklisted;
    event EventHandler<InfoOnFileDetected> FileDetected;
    event EventHandler<InfoOnInvalidCertificate> InvalidCertificateDetected;
    /// <summary>
    /// Only Active is read as on; every other status counts as off.
    /// </summary>
    event EventHandler<ProtectionStatus> StatusChanged;
    event EventHandler<InfoOnWebContentCategoryMatch> WebContentCategoryMatch;
}
