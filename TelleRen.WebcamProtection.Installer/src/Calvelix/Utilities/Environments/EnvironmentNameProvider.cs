/*
 * Always reports Release: the constructor fixes the environment, so IsProduction is always true
 * and IsDebug always false.
 */
namespace Calvelix.Utilities.Environments
{
    public sealed class EnvironmentNameProvider : IEnvironmentNameProvider
    {
        private readonly EnvironmentName _environment;

        public EnvironmentNameProvider()
        {
            _environment = EnvironmentName.Release;
        }

        public bool IsProduction => CurrentEnvironment == EnvironmentName.Release;

        public EnvironmentName CurrentEnvironment => _environment;

        public bool IsDebug => CurrentEnvironment == EnvironmentName.Debug;
    }
}
