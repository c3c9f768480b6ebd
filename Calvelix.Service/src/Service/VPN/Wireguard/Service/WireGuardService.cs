/*
 * Installs, starts and removes a Windows service that runs the WireGuard executable at
 * _servicePath. Before adding, the config file and the executable are checked, and the
 * executable's certificate is validated. Any existing service is then stopped, deleted and its
 * process killed. A demand-start service is created whose command line carries the config path, a
 * post-quantum flag and this process's ID; it is given an unrestricted SID type and a description,
 * then started. Native calls go through IServiceControl; each returned pointer is wrapped in a
 * ServiceHandle disposed by a using. Failures become WireGuardServiceException with a VPN error
 * code plus the last Win32 error. Running state is read through IWindowsService, and tunnel status
 * is read over a named pipe.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Communication.Internal.Client.NamedPipes;
using Calvelix.Communication.Internal.Contracts.Enums;
using Calvelix.Communication.Internal.Contracts.Models;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.Service.VPN.Wireguard.Service.Exceptions;
using Calvelix.Service.VPN.Wireguard.Service.Native;
using Calvelix.ServiceContracts.VPN.Errors;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Windows.Analytics;
using FluentResults;

namespace Calvelix.Service.VPN.Wireguard.Service
{
    public class WireGuardService : IWireguardService
    {
        private const string LongServiceName = "Calvelix WireGuard Service";
        /// <summary>
        /// Used as the service name for lookup, creation and OpenService, so all three must agree;
        /// LongServiceName is only the display name.
        /// </summary>
        private const string ShortServiceName = "Calvelix WireGuard";
        private const string Description = "This service enables WireGuard on Calvelix";
        /// <summary>
        /// Process name killed after deleting the service, in case the process outlives the stop
        /// request.
        /// </summary>
        private const string ProcessName = "Calvelix.WireguardService";
        /// <summary>
        /// A failed DeleteService with this last error still counts as a successful deletion, so
        /// removing a service already pending deletion does not throw.
        /// </summary>
        private const int MarkedForDeletionErrorCode = 1072; // https://docs.microsoft.com/en-us/windows/win32/debug/system-error-codes--1000-1299-
        
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly ICertificateValidator _certificateValidator;
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly IWindowsServiceProvider _windowsServiceProvider;
        private readonly IProcessHelper _processHelper;
        private readonly IFileSystemService _fileSystemService;
        private readonly IServiceControl _serviceControl;
        private readonly ILastErrorProvider _lastErrorProvider;
        private readonly IEnvironment _environment;
        private readonly IPipeClient _pipeClient;

        private readonly WireguardOptions _wireguardOptions;

        /// <summary>
        /// Executable path: must exist and pass certificate validation before a service is created,
        /// and is quoted as the first part of the service command line.
        /// </summary>
        private readonly string _servicePath;

        public WireGuardService(
            string servicePath,
            ICertificateValidator certificateValidator,
            IAnalyticsLogger analyticsLogger,
            IWindowsServiceProvider windowsServiceProvider,
            IProcessHelper processHelper,
            IFileSystemService fileSystemService,
            IServiceControl serviceControl,
            ILastErrorProvider lastErrorProvider,
            IEnvironment environment,
            IPipeClient pipeClient,
            WireguardOptions wireguardOptions)
        {
            _servicePath = servicePath;
            _certificateValidator = certificateValidator;
            _analyticsLogger = analyticsLogger;
            _windowsServiceProvider = windowsServiceProvider;
            _processHelper = processHelper;
            _fileSystemService = fileSystemService;
            _serviceControl = serviceControl;
            _lastErrorProvider = lastErrorProvider;
            _environment = environment;
            _wireguardOptions = wireguardOptions;
            _pipeClient = pipeClient;
        }

        /// <summary>
        /// Opens the service manager with full access; if no service with ShortServiceName can be
        /// opened, nothing happens. Both handles are disposed when the method ends.
        /// </summary>
        public async Task Remove()
        {
            using var serviceManagerHandle = OpenServiceManager();
            await EnsureServiceRemoved(serviceManagerHandle);
        }

        /// <summary>
        /// Waits up to ServiceStartTimeout for the service to settle. If the wait fails, or the
        /// service ends up stopped, the exception is caught by the filter below. The method then
        /// only logs and calls TryStart, without waiting again, so the caller gets no error. A
        /// cancellation is the only exception that escapes. A missing service throws before the
        /// try.
        /// </summary>
        public async Task StartServiceIfNotRunning(CancellationToken token = default)
        {
            using var service = GetWireguardService();

            if (service == null)
            {
                throw new WireGuardServiceException(VpnErrors.Wireguard.ServiceCreationFailed, "Wireguard service is missing");
            }

            try
            {
                await service
                    .WaitUntilRunningOrStopped(_wireguardOptions.ServiceStartTimeout, token);

                if (!service.IsRunning)
                {
                    throw new WireGuardServiceException(VpnErrors.Wireguard.ServiceStartFailed, "Wireguard service is stopped");
                }
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _logger.Warn(ex, "WG service did not start in time");

                service.TryStart();
            }
        }

        /// <summary>
        /// If the service is registered, it is restarted with the command line it was created with,
        /// so configFile is not applied. Only when it does not reach running within
        /// ServiceStartTimeout is it removed and recreated with the new config.
        /// </summary>
        public async Task AddIfMissingAndStart(string configFile, bool isReconnecting = false, bool isPostQuantumSecureEnabled = false, CancellationToken cancellationToken = default)
        {
            using var service = GetWireguardService();
            if (service == null)
            {
                await AddAndStart(configFile, isReconnecting, isPostQuantumSecureEnabled, cancellationToken);
                return;
            }

            await service.Restart();

            cancellationToken.ThrowIfCancellationRequested();

            await service.WaitUntilRunningOrStopped(_wireguardOptions.ServiceStartTimeout, cancellationToken);

            if (service.IsRunning)
            {
                return;
            }

            cancellationToken.ThrowIfCancellationRequested();

            await AddAndStart(configFile, isReconnecting, isPostQuantumSecureEnabled, cancellationToken);
        }

        /// <summary>
        /// Sends a status request to the service process over the named pipe and returns the pipe
        /// client's Result as it is.
        /// </summary>
        public async Task<Result<WireGuardStatus>> GetStatus(CancellationToken token)
        {
            var request = new IpcRequest
            {
                RequestType = IpcRequestType.GetWireguardStatus,
                PipeName = "CalvelixWireguardPipe"
            };

            var responseResult = await _pipeClient.SendRequestAsync<WireGuardStatus>(request, token);

            return responseResult;
        }

        /// <summary>
        /// The order matters: validate, remove any old service, create, configure, then start.
        /// Cancellation is checked between steps, so cancelling after creation leaves the service
        /// installed but not started. Only WireGuardServiceException is logged here before
        /// rethrowing; other exceptions pass through unlogged.
        /// </summary>
        public async Task AddAndStart(string configFile, bool isReconnecting = false, bool isPostQuantumSecureEnabled = false, CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.Info("Adding Calvelix WireGuard Service");
                ValidateServiceAdd(configFile);

                using var serviceManagerHandle = OpenServiceManager();
                
                await EnsureServiceRemoved(serviceManagerHandle, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();

                using var wireguardServiceHandle = EnsureWireguardServiceAdded(serviceManagerHandle.Pointer, configFile, isReconnecting, isPostQuantumSecureEnabled);
                cancellationToken.ThrowIfCancellationRequested();

                // Both config changes are made before StartService, so the started service already
                // has them; either failure throws and the service stays created but not started.
                UpdateSidTypeToUnrestricted(wireguardServiceHandle);
                UpdateServiceDescription(wireguardServiceHandle);
                cancellationToken.ThrowIfCancellationRequested();

                StartService(wireguardServiceHandle);
            }
            catch (WireGuardServiceException exception)
            {
                _logger.Error(exception);
                throw;
            }
        }

        private IWindowsService GetWireguardService()
        {
            return _windowsServiceProvider.GetService(ShortServiceName);
        }

        /// <summary>
        /// Checks run in order and the first failure throws with its own error code. The
        /// certificate is validated only once the executable is known to exist.
        /// </summary>
        private void ValidateServiceAdd(string configFile)
        {
            if (!_fileSystemService.FileExists(configFile))
            {
                throw new WireGuardServiceException(VpnErrors.Wireguard.ServiceConfigurationMissing, "Service add failed. Config file is missing");
            }

            if (!_fileSystemService.FileExists(_servicePath))
            {
                throw new WireGuardServiceException(VpnErrors.Wireguard.ServicePathMissing, "Service add failed. Service path is missing");
            }

            if (!_certificateValidator.ValidateFile(_servicePath))
            {
                throw new WireGuardServiceException(VpnErrors.Wireguard.ServiceInvalidCertificate, "Service add failed. Invalid service exe cert.");
            }
        }

        private ServiceHandle OpenServiceManager()
        {
            // Null machine and database names select the local machine's default service database.
            var handle = _serviceControl.OpenServiceManager(null, null, ServiceNativeMethods.ScmAccessRights.AllAccess);
            EnsureNonZeroPointer(handle, VpnErrors.Wireguard.ServiceManagerOpenFailed, "Error on opening a SC manager.");

            return CreateServiceHandle(handle);
        }

        private ServiceHandle EnsureWireguardServiceAdded(IntPtr serviceManagerHandle, string configFile, bool isReconnecting, bool isPostQuantumSecureEnabled = false)
        {
            // Example: servicePath svc.exe, config wg.conf, flag false, process ID 1234 gives
            // "svc.exe" /service "wg.conf" "False" 1234 (with the paths quoted), since a bool
            // interpolates as True or False.
            var binaryPathName = $"\"{_servicePath}\" /service \"{configFile}\" \"{isPostQuantumSecureEnabled}\" {_environment.GetCurrentProcessId()}";

            var serviceHandle = _serviceControl.CreateService(
                serviceManagerHandle,
                ShortServiceName,
                LongServiceName,
                ServiceNativeMethods.ServiceAccessRights.AllAccess,
                ServiceNativeMethods.ServiceType.Win32OwnProcess,
                ServiceNativeMethods.ServiceStartType.Demand,
                ServiceNativeMethods.ServiceError.Normal,
                binaryPathName,
                null,
                IntPtr.Zero,
                "Nsi\0TcpIp",
                null,
                null);

            // Analytics run before the pointer check so the Win32 error is read right after
            // CreateService; the check below reads it again for the exception message.
            SendAnalyticsOnFailure(serviceHandle, isReconnecting);
            EnsureNonZeroPointer(serviceHandle, VpnErrors.Wireguard.ServiceCreationFailed, "Error on creating Wireguard windows service.");

            return CreateServiceHandle(serviceHandle);
        }

        /// <summary>
        /// A zero handle from OpenService means either that the service is absent or that it cannot
        /// be opened; both are treated as nothing to remove. The stop result is not checked, but
        /// deletion must succeed or the service must already be marked for deletion. The token
        /// cancels only before the stop and during the delay.
        /// </summary>
        private async Task EnsureServiceRemoved(ServiceHandle serviceManagerHandle, CancellationToken token = default)
        {
            using var wireguardServiceHandle = GetWireguardServiceHandle(serviceManagerHandle);

            if (wireguardServiceHandle.Pointer == IntPtr.Zero)
            {
                _logger.Info("No wireguard service to remove");
                return;
            }

            token.ThrowIfCancellationRequested();

            StopService(wireguardServiceHandle);

            var isDeletionSuccessful = DeleteService(wireguardServiceHandle);
            EnsureSuccess(isDeletionSuccessful, VpnErrors.Wireguard.ServiceDeleteFailed, "Error on deleting wireguard service.");

            // StopService does not wait for the stop, so this fixed ServiceDeletionTimeout delay
            // stands in for waiting before the process is killed.
            await Task.Delay(_wireguardOptions.ServiceDeletionTimeout, token);
            await TryTerminateProcess();

            _logger.Info("Wireguard service removal successful");
        }

        private void UpdateSidTypeToUnrestricted(ServiceHandle serviceHandle)
        {
            var unrestrictedSidType = ServiceNativeMethods.ServiceSidType.Unrestricted;

            var success = _serviceControl.ChangeServiceConfig(serviceHandle.Pointer, ServiceNativeMethods.ServiceConfigType.SidInfo, ref unrestrictedSidType);
            EnsureSuccess(success, VpnErrors.Wireguard.ServiceUpdateFailed, "Error on changing service config, can't set unrestricted sid type.");
        }

        private void UpdateServiceDescription(ServiceHandle serviceHandle)
        {
            var serviceDescription = new ServiceNativeMethods.ServiceDescription
            {
                lpDescription = Description
            };

            bool success = _serviceControl.ChangeServiceConfig(serviceHandle.Pointer, ServiceNativeMethods.ServiceConfigType.Description, ref serviceDescription);
            EnsureSuccess(success, VpnErrors.Wireguard.ServiceUpdateFailed, "Error on changing service config, can't set description.");
        }

        private void StartService(ServiceHandle serviceHandle)
        {
            bool success = _serviceControl.StartService(serviceHandle.Pointer, 0, null);
            EnsureSuccess(success, VpnErrors.Wireguard.ServiceStartFailed, "Error on starting Wireguard windows service.");
        }

        /// <summary>
        /// Sends Stop and then queries the status into the same object, only to log it; both return
        /// values are ignored, so a failed stop does not throw here.
        /// </summary>
        private void StopService(ServiceHandle serviceHandle)
        {
            var status = new ServiceNativeMethods.ServiceStatus();
            
            _serviceControl.ControlService(serviceHandle.Pointer, ServiceNativeMethods.ServiceControl.Stop, status);
            _serviceControl.QueryServiceStatus(serviceHandle.Pointer, status);

            _logger.Info("Current service state: " + status.dwCurrentState);
            _logger.Info("Win32 exit code: " + status.dwWin32ExitCode);
            _logger.Info("Waiting for service to stop");
        }

        private bool DeleteService(ServiceHandle serviceHandle)
        {
            // Because of the short circuit, the last error is read only when DeleteService
            // returned false.
            return _serviceControl.DeleteService(serviceHandle.Pointer) || _lastErrorProvider.GetLastWin32Error() == MarkedForDeletionErrorCode;
        }

        private ServiceHandle GetWireguardServiceHandle(ServiceHandle serviceManagerHandle)
        {
            // A zero pointer is wrapped as well, so the caller can test Pointer and dispose the
            // handle in the same way either way.
            var serviceHandle = _serviceControl.OpenService(serviceManagerHandle.Pointer, ShortServiceName, ServiceNativeMethods.ServiceAccessRights.AllAccess);

            return CreateServiceHandle(serviceHandle);
        }

        /// <summary>
        /// Any exception from the kill is swallowed, so removal still counts as successful; the
        /// failure is only logged and sent to analytics.
        /// </summary>
        private async Task TryTerminateProcess()
        {
            try
            {
                await _processHelper.KillProcessByName(ProcessName);
            }
            catch (Exception ex)
            {
                SendWireguardProcessTerminationFailed(ex.Message);
                _logger.Error(ex, "Error occured while terminating wireguard process");
            }
        }

        /// <summary>
        /// Reads the last Win32 error when it throws, so it must be called right after the native
        /// call, with no other native call in between.
        /// </summary>
        private void EnsureNonZeroPointer(IntPtr pointer, int errorCode, string message)
        {
            if (pointer == IntPtr.Zero)
            {
                string errorMessage = JoinErrorMessageWithLastError(message);
                
                throw new WireGuardServiceException(errorCode, errorMessage);
            }
        }

        /// <summary>
        /// Despite the parameter name, this is used for the results of delete, config change and
        /// start calls alike.
        /// </summary>
        private void EnsureSuccess(bool isStartSuccess, int errorCode, string message)
        {
            if (!isStartSuccess)
            {   
                string errorMessage = JoinErrorMessageWithLastError(message);

                throw new WireGuardServiceException(errorCode, errorMessage);
            }
        }

        private void SendAnalyticsOnFailure(IntPtr pointer, bool isReconnecting)
        {
            // Nothing is sent unless CreateService returned a zero pointer.
            if (pointer != IntPtr.Zero)
            {
                return;
            }

            int lastWin32Error = _lastErrorProvider.GetLastWin32Error();

            _analyticsLogger.Event("Vpn_Wireguard_WireGuardServiceCreationError", new Dictionary<string, string>
            {
                { "Error", lastWin32Error.ToString(CultureInfo.InvariantCulture) },
                { "IsReconnecting", isReconnecting.ToString() }
            });
        }

        private void SendWireguardProcessTerminationFailed(string message)
        {
            _analyticsLogger.Event("Vpn_Wireguard_WireGuardServiceProcessTerminationFailed", new PropertyDictionary
            {
                ["Message"] = message ?? "No message"
            });
        }

        private ServiceHandle CreateServiceHandle(IntPtr pointer)
        {
            // Pairs the pointer with the same IServiceControl; callers own the result and dispose
            // it through a using.
            return new ServiceHandle(_serviceControl, pointer);
        }

        private string JoinErrorMessageWithLastError(string message)
        {
            int lastWin32Error = _lastErrorProvider.GetLastWin32Error();
            
            // Example: error 5 and message "Error on starting Wireguard windows service." give
            // "Last win32 error: 5, Message: Error on starting Wireguard windows service.".
            return $"Last win32 error: {lastWin32Error}, Message: {message}";
        }

    }
}
