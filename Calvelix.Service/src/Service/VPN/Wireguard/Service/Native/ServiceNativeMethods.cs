using System;
using System.Runtime.InteropServices;

namespace Calvelix.Service.VPN.Wireguard.Service.Native
{
    /// <summary>
    /// The Windows service control manager functions of advapi32 and the values they take.
    /// </summary>
    public static class ServiceNativeMethods
    {
        /// <summary>
        /// AllAccess already contains Connect, CreateService and EnumerateService, so combining it
        /// with them changes nothing.
        /// </summary>
        [Flags]
        public enum ScmAccessRights : uint
        {
            Connect = 0x0001,
            CreateService = 0x0002,
            EnumerateService = 0x0004,
            AllAccess = 0xF003F
        }

        /// <summary>
        /// AllAccess contains every other member here, Delete included.
        /// </summary>
        [Flags]
        public enum ServiceAccessRights : uint
        {
            QueryConfig = 0x0001,
            ChangeConfig = 0x0002,
            QueryStatus = 0x0004,
            Start = 0x0010,
            Stop = 0x0020,
            Delete = 0x10000,
            AllAccess = 0xF01FF
        }

        /// <summary>
        /// These values reach the native calls unchanged, so they must stay equal to the Windows
        /// constants.
        /// </summary>
        public enum ServiceType : uint
        {
            Win32OwnProcess = 0x00000010
        }

        public enum ServiceStartType : uint
        {
            Auto = 0x00000002,
            Demand = 0x00000003,
            Disabled = 0x00000004
        }

        public enum ServiceError : uint
        {
            Ignore = 0x00000000,
            Normal = 0x00000001
        }

        public enum ServiceControl : uint
        {
            Stop = 0x00000001
        }

        /// <summary>
        /// Selects the structure that ChangeServiceConfig2 reads: Description goes with
        /// ServiceDescription and SidInfo with ServiceSidType, matching the two overloads below.
        /// </summary>
        public enum ServiceConfigType : uint
        {
            Description = 1,
            SidInfo = 5
        }

        /// <summary>
        /// SERVICE_SID_INFO holds only this value, so it is passed by reference as the structure.
        /// </summary>
        public enum ServiceSidType : uint
        {
            None = 0,
            Unrestricted = 1,
            Restricted = 3
        }

        /// <summary>
        /// CharSet.Unicode marshals the string as a wide-character pointer, which
        /// ChangeServiceConfig2W reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ServiceDescription
        {
            public string lpDescription;
        }

        /// <summary>
        /// A class, so the native call fills the instance that the caller passed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class ServiceStatus
        {
            /// <summary>
            /// Field order and int sizes must match the native SERVICE_STATUS layout, or
            /// marshalling breaks.
            /// </summary>
            public int dwServiceType;
            public int dwCurrentState;
            public int dwControlsAccepted;
            public int dwWin32ExitCode;
            public int dwServiceSpecificExitCode;
            public int dwCheckPoint;
            public int dwWaitHint;
        }

        /// <summary>
        /// IntPtr.Zero means failure, with the reason available from Marshal.GetLastWin32Error
        /// because SetLastError is set. Handles opened here are closed with CloseServiceHandle.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenSCManager(string machineName, string databaseName, ScmAccessRights desiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "OpenServiceW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenService(IntPtr serviceManagerHandle, string serviceName, ServiceAccessRights desiredAccess);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CloseServiceHandle(IntPtr handle);

        [DllImport("advapi32.dll", EntryPoint = "StartServiceW", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool StartService(IntPtr serviceHandle, int serviceArgsCount, string[] serviceArgs);

        [DllImport("advapi32.dll", EntryPoint = "CreateServiceW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateService(IntPtr serviceManagerHandle, string serviceName, string displayName,
            ServiceAccessRights desiredAccess, ServiceType serviceType, ServiceStartType startType, ServiceError errorControl,
            string binaryPathName, string loadOrderGroup, IntPtr tagId, string dependencies, string serviceStartName, string password);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteService(IntPtr serviceHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ControlService(IntPtr serviceHandle, ServiceControl control, [In, Out] ServiceStatus serviceStatus);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool QueryServiceStatus(IntPtr serviceHandle, [In, Out] ServiceStatus serviceStatus);

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2W", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ChangeServiceConfig2(IntPtr serviceHandle, ServiceConfigType infoLevel, ref ServiceSidType info);

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2W", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ChangeServiceConfig2(IntPtr serviceHandle, ServiceConfigType infoLevel, ref ServiceDescription info);
    }
}
