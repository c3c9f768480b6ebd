// Stand-in for Microsoft.AspNet.SignalR.Core (GlobalHost, HubConfiguration, MapSignalR), which
// does not restore here. GlobalHost keeps what the old start-up code registers; there is no old
// SignalR server here to serve it, so MapSignalR refuses (the services use ASP.NET Core SignalR).
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR
{
    public static class GlobalHost
    {
        public static IDependencyResolver DependencyResolver { get; } = new DefaultDependencyResolver();

        public static IConfigurationManager Configuration { get; } = new DefaultConfigurationManager();

        public static IHubPipeline HubPipeline { get; } = new DefaultHubPipeline();

        private sealed class DefaultConfigurationManager : IConfigurationManager
        {
            public TimeSpan DisconnectTimeout { get; set; } = TimeSpan.FromSeconds(30);
        }

        private sealed class DefaultHubPipeline : IHubPipeline
        {
            private readonly List<IHubPipelineModule> _modules = new List<IHubPipelineModule>();

            public IHubPipeline AddModule(IHubPipelineModule pipelineModule)
            {
                lock (_modules)
                {
                    _modules.Add(pipelineModule);
                }

                return this;
            }
        }
    }

    public interface IDependencyResolver
    {
        object GetService(Type serviceType);

        void Register(Type serviceType, Func<object> activator);
    }

    public class DefaultDependencyResolver : IDependencyResolver
    {
        private readonly Dictionary<Type, Func<object>> _activators = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// The last activator registered for the type makes the instance; null when there is none.
        /// </summary>
        public object GetService(Type serviceType)
        {
            lock (_activators)
            {
                return _activators.TryGetValue(serviceType, out var activator) ? activator() : null;
            }
        }

        public void Register(Type serviceType, Func<object> activator)
        {
            lock (_activators)
            {
                _activators[serviceType] = activator;
            }
        }
    }

    public interface IConfigurationManager
    {
        TimeSpan DisconnectTimeout { get; set; }
    }

    public class HubConfiguration
    {
        public bool EnableDetailedErrors { get; set; }
    }
}

namespace Owin
{
    using Microsoft.AspNet.SignalR;

    public static class OwinExtensions
    {
        public static IAppBuilder MapSignalR(this IAppBuilder builder, HubConfiguration configuration)
        {
            throw new NotSupportedException("The old ASP.NET SignalR server is not available here; the services host their hubs with ASP.NET Core SignalR.");
        }
    }
}
