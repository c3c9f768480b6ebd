// Stand-in for the Topshelf package (service configuration), which NuGet does not serve here.
// Holds the factory and the start, stop and power-event callbacks that HostFactory.Run calls.
// No power events reach a console process here, so the power-event callback is only kept.
using Topshelf.HostConfigurators;
using Topshelf.Runtime;

namespace Topshelf.ServiceConfigurators
{
    public class ServiceConfigurator<T> : IServiceRunner where T : class
    {
        private Func<HostSettings, T> _factory;
        private Action<T> _started;
        private Action<T> _stopped;
        private T _service;

        internal ServiceConfigurator()
        {
        }

        internal Func<T, HostControl, PowerEventArguments, bool> PowerEventCallback { get; private set; }

        public void ConstructUsing(Func<T> factory) => _factory = _ => factory();

        public void ConstructUsing(Func<HostSettings, T> factory) => _factory = factory;

        public void WhenStarted(Action<T> callback) => _started = callback;

        public void WhenStopped(Action<T> callback) => _stopped = callback;

        public void WhenPowerEvent(Func<T, HostControl, PowerEventArguments, bool> callback) => PowerEventCallback = callback;

        void IServiceRunner.Start(HostConfigurator host)
        {
            if (_factory == null)
            {
                throw new InvalidOperationException($"No factory was given for the service {typeof(T).Name} (ConstructUsing)");
            }

            _service = _factory(host.CreateSettings());
            _started?.Invoke(_service);
        }

        void IServiceRunner.Stop()
        {
            _stopped?.Invoke(_service);
        }
    }

    internal interface IServiceRunner
    {
        void Start(HostConfigurator host);

        void Stop();
    }
}
