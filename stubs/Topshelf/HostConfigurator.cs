// Stand-in for the Topshelf package (host configuration), which NuGet does not serve here.
// The settings are kept so that HostFactory.Run can log them; there is no service manager here
// to install the service, start it automatically or apply its recovery actions.
using NLog;
using Topshelf.Runtime;
using Topshelf.ServiceConfigurators;

namespace Topshelf.HostConfigurators
{
    public class HostConfigurator
    {
        internal HostConfigurator()
        {
        }

        internal string ServiceName { get; private set; } = AppDomain.CurrentDomain.FriendlyName;
        internal string DisplayName { get; private set; }
        internal string Description { get; private set; }
        internal bool StartsAutomatically { get; private set; }
        internal bool PowerEventsEnabled { get; private set; }
        internal TimeSpan? StartTimeout { get; private set; }
        internal Action<Exception> ExceptionCallback { get; private set; }
        internal ServiceRecoveryConfigurator Recovery { get; private set; }
        internal IServiceRunner ServiceRunner { get; private set; }

        public void Service<T>(Action<ServiceConfigurator<T>> configure) where T : class
        {
            var serviceConfigurator = new ServiceConfigurator<T>();
            configure(serviceConfigurator);
            ServiceRunner = serviceConfigurator;
        }

        public void SetServiceName(string name) => ServiceName = name;

        public void SetDisplayName(string name) => DisplayName = name;

        public void SetDescription(string description) => Description = description;

        public void StartAutomatically() => StartsAutomatically = true;

        public void EnablePowerEvents() => PowerEventsEnabled = true;

        public void SetStartTimeout(TimeSpan timeout) => StartTimeout = timeout;

        public void OnException(Action<Exception> callback) => ExceptionCallback = callback;

        public void EnableServiceRecovery(Action<ServiceRecoveryConfigurator> configure)
        {
            Recovery = new ServiceRecoveryConfigurator();
            configure(Recovery);
        }

        internal HostSettings CreateSettings() => new HostSettings(ServiceName, DisplayName, Description);

        internal void LogSettings(ILogger logger)
        {
            logger.Info($"Service '{ServiceName}' ({DisplayName}): {Description}");
            logger.Info($"Start mode: {(StartsAutomatically ? "automatic" : "manual")}, start timeout: {StartTimeout?.ToString() ?? "default"}, power events: {(PowerEventsEnabled ? "on" : "off")}");

            if (Recovery != null)
            {
                foreach (var action in Recovery.Actions)
                {
                    logger.Info("Recovery action: " + action);
                }

                logger.Info($"Recovery reset period: {Recovery.ResetPeriodInDays} day(s)");
            }

            logger.Info("No service manager here: the service runs in this console until Ctrl+C or SIGTERM");
        }
    }
}
