/*
 * Implements IServiceControl by passing every call straight through to the matching
 * ServiceNativeMethods function and returning its raw result. Nothing here checks results, so
 * callers must themselves test returned handles for zero and booleans for false. They must also
 * read the last Win32 error right after the failing call. Keeping the native calls behind this
 * interface lets the service logic work against IServiceControl rather than the native methods
 * directly.
 */
using System;
using Calvelix.Service.VPN.Wireguard.Service.Native;

namespace Calvelix.Service.VPN.Wireguard.Service.Native
{
    public class ServiceNativeMethodsWrapper : IServiceControl
    {
        public IntPtr OpenServiceManager(string machineName, string databaseName, ServiceNativeMethods.ScmAccessRights desiredAccess)
        {
            return ServiceNativeMethods.OpenSCManager(machineName, databaseName, desiredAccess);
        }

        public IntPtr OpenService(IntPtr serviceManagerHandle, string lpServiceName, ServiceNativeMethods.ServiceAccessRights desiredAccess)
        {
            return ServiceNativeMethods.OpenService(serviceManagerHandle, lpServiceName, desiredAccess);
        }

        public bool CloseServiceHandle(IntPtr handle)
        {
            return ServiceNativeMethods.CloseServiceHandle(handle);
        }

        public bool StartService(IntPtr serviceHandle, int serviceArgsCount, string[] serviceArgs)
        {
            return ServiceNativeMethods.StartService(serviceHandle, serviceArgsCount, serviceArgs);
        }

        /// <summary>
        /// The arguments are forwarded in the same order; the dependencies string, the account name
        /// and the password reach the native call unchanged, including null.
        /// </summary>
        public IntPtr CreateService(IntPtr serviceManagerHandle, string serviceName, string displayName, ServiceNativeMethods.ServiceAccessRights desiredAccess, ServiceNativeMethods.ServiceType serviceType, ServiceNativeMethods.ServiceStartType startType, ServiceNativeMethods.ServiceError errorControl, string binaryPathName, string loadOrderGroup, IntPtr tagId, string dependencies, string lp, string password)
        {
            return ServiceNativeMethods.CreateService(serviceManagerHandle, serviceName, displayName, desiredAccess, serviceType, startType, errorControl, binaryPathName, loadOrderGroup, tagId, dependencies, lp, password);
        }

        public bool DeleteService(IntPtr serviceHandle)
        {
            return ServiceNativeMethods.DeleteService(serviceHandle);
        }

        /// <summary>
        /// The ServiceStatus object is passed through as given, so any status the native call
        /// writes lands in the caller's instance.
        /// </summary>
        public bool ControlService(IntPtr serviceHandle, ServiceNativeMethods.ServiceControl control,
            ServiceNativeMethods.ServiceStatus serviceStatus)
        {
            return ServiceNativeMethods.ControlService(serviceHandle, control, serviceStatus);
        }

        public bool QueryServiceStatus(IntPtr serviceHandle, ServiceNativeMethods.ServiceStatus serviceStatus)
        {
            return ServiceNativeMethods.QueryServiceStatus(serviceHandle, serviceStatus);
        }

        /// <summary>
        /// Both ChangeServiceConfig overloads call ChangeServiceConfig2; the type of info (SID type
        /// or description) chooses which native overload is used, and infoLevel must match it.
        /// </summary>
        public bool ChangeServiceConfig(IntPtr serviceHandle, ServiceNativeMethods.ServiceConfigType infoLevel, ref ServiceNativeMethods.ServiceSidType info)
        {
            return ServiceNativeMethods.ChangeServiceConfig2(serviceHandle, infoLevel, ref info);
        }

        public bool ChangeServiceConfig(IntPtr serviceHandle, ServiceNativeMethods.ServiceConfigType infoLevel, ref ServiceNativeMethods.ServiceDescription info)
        {
            return ServiceNativeMethods.ChangeServiceConfig2(serviceHandle, infoLevel, ref info);
        }
    }
}
