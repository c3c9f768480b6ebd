/*
 * Exposes Windows Service Control Manager calls, and the last Win32 error code, behind interfaces.
 * A service handle is opened or created from a manager handle. Each handle obtained must be
 * released through CloseServiceHandle.
 */
namespace Calvelix.Service.VPN.Wireguard.Service.Native;


public interface ILastErrorProvider
{
    /// <summary>
    /// Read this right after a failing call, before another native call can overwrite the thread's
    /// last error.
    /// </summary>
    int GetLastWin32Error();
}

public interface IServiceControl
{
    IntPtr OpenServiceManager(string machineName, string databaseName, ServiceNativeMethods.ScmAccessRights desiredAccess);
    IntPtr OpenService(IntPtr serviceManagerHandle, string serviceName, ServiceNativeMethods.ServiceAccessRights desiredAccess);
    bool CloseServiceHandle(IntPtr handle);
    bool StartService(IntPtr serviceHandle, int serviceArgsCount, string[] serviceArgs);
    IntPtr CreateService(IntPtr serviceManagerPointer,
        string serviceName,
        string displayName,
        ServiceNativeMethods.ServiceAccessRights desiredAccess,
        ServiceNativeMethods.ServiceType serviceType,
        ServiceNativeMethods.ServiceStartType startType,
        ServiceNativeMethods.ServiceError errorControl,
        string binaryPathName,
        string loadOrderGroup,
        IntPtr tagId,
        string dependencies,
        string lp,
        string password);
    bool DeleteService(IntPtr serviceHandle);
    bool ControlService(IntPtr serviceHandle, ServiceNativeMethods.ServiceControl control, ServiceNativeMethods.ServiceStatus serviceStatus);
    bool QueryServiceStatus(IntPtr serviceHandle, ServiceNativeMethods.ServiceStatus serviceStatus);
    /// <summary>
    /// The two overloads differ only in the ref struct they pass: one for the service SID type and
    /// one for its description.
    /// </summary>
    bool ChangeServiceConfig(IntPtr serviceHandle, ServiceNativeMethods.ServiceConfigType infoLevel, ref ServiceNativeMethods.ServiceSidType info);
    bool ChangeServiceConfig(IntPtr serviceHandle, ServiceNativeMethods.ServiceConfigType infoLevel, ref ServiceNativeMethods.ServiceDescription info);
}
