/*
 * Declares the public members of System.ServiceProcess.ServiceController (status, capabilities,
 * dependencies, start, stop, pause, continue, custom commands and status waits) as an interface.
 * It adds a StatusChanged event that carries TraceableServiceStatusEventArgs. DependentServices
 * and ServicesDependedOn still return concrete ServiceController objects, so walking dependencies
 * leaves this abstraction.
 */
namespace Calvelix.Utilities.OperatingSystem;

using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ServiceProcess;

public interface ITraceableServiceController
{
    event EventHandler? Disposed;
    /// <summary>
    /// Both events are nullable, so an implementation must check for subscribers before raising
    /// either one.
    /// </summary>
    event EventHandler<TraceableServiceStatusEventArgs>? StatusChanged;

    ServiceControllerStatus Status { get; }
    IContainer? Container { get; }
    ISite Site { get; set; }
    bool CanPauseAndContinue { get; }
    bool CanShutdown { get; }
    bool CanStop { get; }
    ServiceController[] DependentServices { get; }
    string DisplayName { get; set; }
    string MachineName { get; set; }
    SafeHandle ServiceHandle { get; }
    string ServiceName { get; set; }
    ServiceController[] ServicesDependedOn { get; }
    ServiceType ServiceType { get; }
    ServiceStartMode StartType { get; }

    public string ToString();
    public object GetLifetimeService();
    public object InitializeLifetimeService();

    public void Dispose();
    public void Close();
    public void Continue();
    public void ExecuteCommand(int command);
    public void Pause();
    public void Refresh();
    public void Start();
    public void Start(string[] args);
    public void Stop();
    public void WaitForStatus(ServiceControllerStatus desiredStatus);
    public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout);
}
