/*
 * Contract for the network protection scanner. Callers can start the notifier, start, stop, pause
 * or synchronize the scanner, check whether it is initialized, and read its current status.
 * Subscribers receive events for blocked domains, files and web content, invalid certificates,
 * pauses and pause extensions, start failures and status changes.
 */
using TelleRen.Core.Contracts.NetProtection.Events;
using TelleRen.Core.Contracts.NetProtection.Models;

namespace TelleRen.Core.Contracts.NetProtection;

public interface INetProtectionScanner
{
    event EventHandler<DomainBlocked> DomainBlocked;
    event EventHandler<FileBlocked> FileBlocked;
    event EventHandler<InvalidCertificateDetected> InvalidCertificateDetected;
    /// <summary>
    /// Both pause events carry the pause length as a TimeSpan.
    /// </summary>
    event EventHandler<TimeSpan> Paused;
    event EventHandler<TimeSpan> PauseExtended;
    event EventHandler<NetProtectionStartFailed> StartFailed;
    event EventHandler<NetProtectionStatusChanged> StatusChanged;
    event EventHandler<WebContentBlocked> WebContentBlocked;

    NetProtectionStatus Status { get; }

    Task StartNotifier();
    Task<bool> Start();
    Task Stop();
    Task Pause(TimeSpan pauseTime);
    Task Synchronize();
    Task<bool> IsInitialized();
}
