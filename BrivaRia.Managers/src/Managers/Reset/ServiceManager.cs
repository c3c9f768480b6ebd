/*
 * Stops and starts Windows services by name through ServiceController, and kills processes when a
 * stop fails. ServiceShutdown first tries an orderly stop that waits, with no time limit, for the
 * Stopped state. Only the exception types listed in its filter trigger the kill fallback; any
 * other exception propagates. StartService logs a failure instead of throwing, and it does not
 * wait for the service to reach Running.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using NLog;
using BrivaRia.Exceptions;
using BrivaRia.Managers.Diagnostics.Processing;

namespace BrivaRia.Managers.Reset
{
    public class ServiceManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        public const string ServiceExeName = "nssm.exe";

        public void ServiceShutdown(string serviceName)
        {
            try
            {
                new ProcessStarter().Cmd("chcp", "dir");
                StopService(serviceName);
            }
            catch (Exception e) when
                (e is InvalidOperationException ||
                 e is Win32Exception ||
                 e is System.ServiceProcess.TimeoutException ||
                 e is System.TimeoutException)
            {
                // An unknown service name raises InvalidOperationException when its status is
                // read, so it also reaches this handler and goes to KillProcess.
                Logger.Warn(e, "Service stop failed - attempting kill");
                KillProcess(serviceName);
            }
        }

        public void StartService(string serviceName)
        {
            try
            {
                // The controller is not disposed here, and Start only sends the request before
                // returning.
                var service = new ServiceController(serviceName);
                service.Start();
                Logger.Info("Service started " + serviceName);
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Service failed to start");
            }
        }

        private static void StopService(string serviceName)
        {
            using var sc = new ServiceController(serviceName);
            // Running is stopped and waited on, while StartPending first waits for Running and
            // then stops. StopPending only waits for Stopped. Stopped, Paused and every other
            // state return with no action.
            switch (sc.Status)
            {
                case ServiceControllerStatus.Running:
                    sc.Stop();
                    // This WaitForStatus overload has no timeout, so it blocks until the service
                    // reports Stopped.
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                    return;
                case ServiceControllerStatus.StartPending:
                    sc.WaitForStatus(ServiceControllerStatus.Running);
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                    break;
                default:
                    if (sc.Status == ServiceControllerStatus.StopPending)
                    {
                        sc.WaitForStatus(ServiceControllerStatus.Stopped);
                    }
                    break;
            }
        }

        /// <summary>
        /// The service name is used as the process name, without .exe. Zero matches count as
        /// failure only for "Calvelix.Service"; for any other name the loop just does nothing.
        /// </summary>
        private void KillProcess(string serviceName)
        {
            {
                // A DiagnosticsException thrown here is raised inside ServiceShutdown's catch
                // handler, so it propagates to that method's caller.
                var processesByName = Process.GetProcessesByName(serviceName);
                if (serviceName == "Calvelix.Service" && processesByName.Length == 0)
                {
                    Logger.Error("No " + serviceName + " process found");
                    throw new DiagnosticsException("Killing process failed");
                }

                var processes = processesByName;
                foreach (var process in processes)
                {
                    try
                    {
                        // Kill on a process that exited after enumeration throws
                        // InvalidOperationException. That exception is only logged, so the
                        // remaining processes are still tried. Other exceptions from Kill
                        // propagate.
                        process.Kill();
                    }
                    catch (InvalidOperationException e)
                    {
                        Logger.Warn(e, "Killing process failed");
                    }
                }
            }
        }
    }
}
