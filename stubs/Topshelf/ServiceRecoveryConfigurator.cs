// Stand-in for the Topshelf package (service recovery settings), which NuGet does not serve here.
// With no service manager here the actions are only recorded, for HostFactory.Run to log.
namespace Topshelf
{
    public class ServiceRecoveryConfigurator
    {
        private readonly List<string> _actions = new List<string>();

        internal ServiceRecoveryConfigurator()
        {
        }

        internal IReadOnlyList<string> Actions => _actions;

        internal int ResetPeriodInDays { get; private set; }

        public ServiceRecoveryConfigurator RestartService(TimeSpan delay)
        {
            _actions.Add($"after failure {_actions.Count + 1}: restart the service after {delay}");
            return this;
        }

        public ServiceRecoveryConfigurator RunProgram(TimeSpan delay, string command)
        {
            _actions.Add($"after failure {_actions.Count + 1}: run '{command}' after {delay}");
            return this;
        }

        public ServiceRecoveryConfigurator SetResetPeriod(int days)
        {
            ResetPeriodInDays = days;
            return this;
        }
    }
}
