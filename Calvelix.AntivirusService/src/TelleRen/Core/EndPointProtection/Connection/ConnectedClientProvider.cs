/*
 * Builds connection-aware wrappers for the endpoint-protection services, all sharing one daemon
 * connection. The constructor prepares a thread-safe lazy factory per service, and each factory
 * builds its object around connection.Client. Every For method returns a new wrapper over the same
 * lazy, so all wrappers for a service share one object. Each new wrapper also adds its own handler
 * to the connection's Connected event.
 */
using System;
using System.Threading;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Connection
{
    public class ConnectedClientProvider : IConnectedClientProvider
    {
        private readonly IEppConnection _connection;
        /// <summary>
        /// There is one lazy per service, kept for the provider's lifetime so that repeated For
        /// calls reuse the same service object.
        /// </summary>
        private readonly Lazy<IConfiguration> _configuratorLazy;
        private readonly Lazy<IScanner> _scannerLazy;
        private readonly Lazy<IScannerConfigurator> _scannerConfiguratorLazy;
        private readonly Lazy<IRealTimeProtection> _realtimeProtectionLazy;
        private readonly Lazy<IRealTimeProtectionConfigurator> _realtimeProtectionConfiguratorLazy;
        private readonly Lazy<IUninstaller> _uninstallerLazy;
        private readonly Lazy<IUpdater> _updaterLazy;
        private readonly Lazy<INetProtection> _netProtectionLazy;
        private readonly Lazy<IAmsi> _amsiLazy;
        private readonly Lazy<IQuarantine> _quarantineLazy;

        public ConnectedClientProvider(IEppConnection connection)
        {
            _connection = connection;

            // A factory runs on first Value access; in the wrapper that happens after the
            // connection is ensured, or when the connection reports connected.
            _configuratorLazy = CreateDelegateLazy<IConfiguration>(() => new Configuration(connection.Client));
            _scannerLazy = CreateDelegateLazy<IScanner>(() => new Scanner(connection.Client));
            _scannerConfiguratorLazy = CreateDelegateLazy<IScannerConfigurator>(() => new ScannerConfigurator(connection.Client));
            _realtimeProtectionLazy = CreateDelegateLazy<IRealTimeProtection>(() => new RealTimeProtection(connection.Client));
            _realtimeProtectionConfiguratorLazy = CreateDelegateLazy<IRealTimeProtectionConfigurator>(() => new RealTimeProtectionConfigurator(connection.Client));
            _uninstallerLazy = CreateDelegateLazy<IUninstaller>(() => new Uninstaller(connection.Client));
            _updaterLazy = CreateDelegateLazy<IUpdater>(() => new Updater(connection.Client));
            _netProtectionLazy = CreateDelegateLazy<INetProtection>(() => new NetProtection(connection.Client));
            _amsiLazy = CreateDelegateLazy<IAmsi>(() => new Amsi(connection.Client));
            _quarantineLazy = CreateDelegateLazy<IQuarantine>(() => new Quarantine(connection.Client));
        }

        public ConnectedClient<IConfiguration> ForConfigurator() => ForClient(_configuratorLazy);

        public ConnectedClient<IScanner> ForScanner() => ForClient(_scannerLazy);

        public ConnectedClient<IScannerConfigurator> ForScannerConfigurator() => ForClient(_scannerConfiguratorLazy);

        public ConnectedClient<IRealTimeProtection> ForRealtimeProtection() => ForClient(_realtimeProtectionLazy);

        public ConnectedClient<IRealTimeProtectionConfigurator> ForRealtimeProtectionConfigurator() => ForClient(_realtimeProtectionConfiguratorLazy);

        public ConnectedClient<IUninstaller> ForUninstaller() => ForClient(_uninstallerLazy);

        public ConnectedClient<IUpdater> ForUpdater() => ForClient(_updaterLazy);

        public ConnectedClient<INetProtection> ForNetProtection() => ForClient(_netProtectionLazy);

        public ConnectedClient<IAmsi> ForAmsi() => ForClient(_amsiLazy);

        public ConnectedClient<IQuarantine> ForQuarantine() => ForClient(_quarantineLazy);

        /// <summary>
        /// A new wrapper is made per call. Because the lazy is shared, once any wrapper has created
        /// the service, later wrappers skip the connection check on their first use.
        /// </summary>
        ConnectedClient<T> ForClient<T>(Lazy<T> lazy) where T : class
        {
            return new ConnectedClient<T>(_connection, lazy);
        }

        static Lazy<T> CreateDelegateLazy<T>(Func<T> lazy) where T : class
        {
            // ExecutionAndPublication lets only one thread run the factory, and concurrent callers
            // wait and get that same object. An exception from the factory is cached and rethrown
            // on every later access.
            return new Lazy<T>(lazy, LazyThreadSafetyMode.ExecutionAndPublication);
        }
    }
}
