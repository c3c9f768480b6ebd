/*
 * Enables, disables and queries IPv6 bindings of network adapters through the COM network
 * configuration object. Every public operation goes through InvokeWithNetConnectionManager, which
 * creates a fresh configuration object and nests the handler in a fixed order: write lock,
 * Initialize, the handler, then Apply. Uninitialize and the lock release follow in finally blocks.
 * The handlers enumerate components of one class GUID and keep those whose bind name equals a
 * fixed GUID. They then walk those components' binding paths and match adapters by substring of
 * each path token.
 */
namespace Calvelix.Network
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;
    using Calvelix.Network.Adapters;

    public static partial class NetworkHelper
    {
        /// <summary>
        /// Enables the IPv6 binding paths of the given adapters and applies the change. An adapter
        /// matches when its Id occurs in a path token, both uppercased, so case does not matter. An
        /// empty list changes nothing but still takes the lock and applies.
        /// </summary>
        public static void EnableIPv6(List<NetworkAdapter> adapters)
        {
            Action<INetCfg> handlerAction = GetSetBindingHandler(true, adapters);
            InvokeWithNetConnectionManager(handlerAction);
        }

        /// <summary>
        /// Takes the same path as EnableIPv6 with state false, so matching binding paths are
        /// disabled and the change is applied.
        /// </summary>
        public static void DisableIPv6(List<NetworkAdapter> adapters)
        {
            Action<INetCfg> handlerAction = GetSetBindingHandler(false, adapters);
            InvokeWithNetConnectionManager(handlerAction);
        }

        /// <summary>
        /// Lists adapters that have a NetConnectionId, appear in at least one binding path token,
        /// and whose .NET interface (matched by GUID) reports IPv6 support. Each result uses
        /// the connection ID as Id and the manufacturer as Name.
        /// </summary>
        public static List<NetworkAdapter> GetAdaptersWithEnabledIp6()
        {
            var result = new List<NetworkAdapter>();

            void GetNetIpProperties(INetCfg cfg)
            {
                var adapters = NetworkInterface.GetAllNetworkInterfaces();
                // This runs inside the handler, so the query happens while the lock and Initialize
                // are held; each row supplies the connection ID, GUID and manufacturer read below.
                var mo = new ManagementObjectSearcher("Select Manufacturer, NetConnectionId, ServiceName, GUID from Win32_NetworkAdapter");

                // ToList materializes the tokens so the COM enumeration runs once and the list is
                // reused for every WMI row.
                var bindings = GetConnections(cfg)
                    .Where(IsNetworkAdapter)
                    .SelectMany(GetAllInformationNeeded)
                    .Select(path =>
                    {
                        path.GetPathToken(out string token);
                        return token;
                    })
                    .ToList();

                foreach (var queryObj in mo.Get())
                {
                    var connectionId = queryObj["NetConnectionId"]?.ToString();
                    if (connectionId == null)
                    {
                        continue;
                    }

                    // Both the token and connectionId are uppercased, so the match ignores case.
                    var deviceOrig = bindings.FirstOrDefault(x => x.ToUpper().Contains(connectionId.ToUpper()));
                    if (deviceOrig == null)
                    {
                        continue;
                    }

                    // The WMI GUID is compared case-insensitively with NetworkInterface.Id. A
                    // missing interface gives null, which fails the != true test just as an
                    // interface without IPv6 support does.
                    if (adapters.FirstOrDefault(x => string.Equals(x.Id, (string)queryObj["GUID"], StringComparison.OrdinalIgnoreCase))?
                            .Supports(NetworkInterfaceComponent.IPv6) != true)
                    {
                        continue;
                    }

                    result.Add(new NetworkAdapter(connectionId, (string)queryObj["Manufacturer"]));
                }
            }

            // The local function's closure fills result, so the list is complete only after this
            // call returns. Apply still runs even though this handler changes no binding.
            InvokeWithNetConnectionManager(GetNetIpProperties);

            return result;
        }

        private static Action<INetCfg> GetSetBindingHandler(bool state, List<NetworkAdapter> adapters)
        {
            void SetBinding(INetCfg cfg)
            {
                // The query is lazy, so the COM enumeration advances only as paths are consumed,
                // one path at a time, while the lock is held.
                var bindings = GetConnections(cfg)
                    .Where(IsNetworkAdapter)
                    .SelectMany(GetAllInformationNeeded);

                EnumerableExtensions.ForEach(bindings, SetPathState);
            }

            void SetPathState(INetCfgBindingPath binding)
            {
                binding.GetPathToken(out string token);

                // Example: an adapter Id of "Ethernet 2" matches a token containing "ETHERNET 2"
                // anywhere in it. A path matching no adapter keeps its current state.
                if (adapters.FirstOrDefault(x => token.ToUpper().Contains(x.Id.ToUpper())) == null)
                {
                    return;
                }

                binding.Enable(state);
            }

            return SetBinding;
        }

        private static void InvokeWithNetConnectionManager(Action<INetCfg> handlerAction)
        {
            // Wrapping order makes the lock outermost, so Initialize happens under the lock and
            // Uninitialize completes before the lock is released.
            WithWriteLock(WithInitialization(WithApply(handlerAction))).Invoke(GetNetConnectionManager());
        }

        private static bool IsNetworkAdapter(INetCfgComponent component)
        {
            int result = component.GetBindName(out IntPtr ptr);

            // A nonzero result code or a null pointer makes the component count as not matching
            // rather than throwing.
            if (result != 0 || ptr == IntPtr.Zero)
            {
                return false;
            }

            string name = Marshal.PtrToStringUni(ptr);
            return name == "{CAC88484-7515-4C03-82E6-71A87ABAC361}";
        }

        private static INetCfg GetNetConnectionManager()
        {
            var instance = (INetCfg)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("BA126AD1-2166-11D1-B1D0-00805FC1270E"), true));
            return instance;
        }

        private static IEnumerable<INetCfgComponent> GetConnections(INetCfg cfg)
        {
            var classGuid = new Guid("{C0E8AE99-4D6F-4D5C-BAB6-A300224527D3}");
            ComHelper.ThrowOnError(cfg.EnumComponents(ref classGuid, out IEnumNetCfgComponent enumComponent), "");

            uint fetched;
            while (true)
            {
                // The loop stops when Next hands back no component; its return code and the
                // fetched count are not consulted.
                enumComponent.Next(1u, out INetCfgComponent component, out fetched);
                if (component == null)
                {
                    break;
                }

                yield return component;
            }
        }

        private static IEnumerable<INetCfgBindingPath> GetAllInformationNeeded(INetCfgComponent component)
        {
            // The cast depends on the COM object implementing the bindings interface; if it does
            // not, the cast throws InvalidCastException.
            var componentBindings = (INetCfgComponentBindings)component;

            ComHelper.ThrowOnError(componentBindings.EnumBindingPaths(2, out IEnumNetCfgBindingPath enumPath), "");
            while (true)
            {
                enumPath.Next(1, out INetCfgBindingPath path, out int _);
                if (path == null)
                {
                    break;
                }

                yield return path;
            }
        }

        private static Action<INetCfg> WithApply(Action<INetCfg> handlerAction)
        {
            return cfg =>
            {
                handlerAction.Invoke(cfg);
                // Apply runs only after the handler returns normally, so an exception in the
                // handler skips committing its changes.
                ComHelper.ThrowOnError(cfg.Apply(), "");
            };
        }

        private static Action<INetCfg> WithInitialization(Action<INetCfg> handlerAction)
        {
            return cfg =>
            {
                try
                {
                    // Uninitialize runs in the finally block even when Initialize or the handler
                    // throws.
                    ComHelper.ThrowOnError(cfg.Initialize(IntPtr.Zero), "Failed to initialize network configuration");
                    handlerAction.Invoke(cfg);
                }
                finally
                {
                    ComHelper.ThrowOnError(cfg.Uninitialize(), "Failed to uninitialize network configuration");
                }
            };
        }

        private static Action<INetCfg> WithWriteLock(Action<INetCfg> handlerAction)
        {
            return cfg =>
            {
                var cfgLock = (INetCfgLock)cfg;
                IntPtr description = Marshal.StringToCoTaskMemUni("VPN service");
                try
                {
                    // Waits up to 5000 ms for the lock; on a timeout or an error, the finally
                    // block still calls ReleaseWriteLock.
                    ComHelper.ThrowOnError(cfgLock.AcquireWriteLock(5000, "VPN service", out description), "Failed to acquire network configuration write lock");
                    handlerAction.Invoke(cfg);
                }
                finally
                {
                    ComHelper.ThrowOnError(cfgLock.ReleaseWriteLock(), "Failed to release network configuration write lock");
                    Marshal.FreeCoTaskMem(description);
                }
            };
        }
    }
}
