/*
 * Exposes the current EnvironmentName together with a separate IsDebug flag.
 */
namespace Calvelix.Utilities.Environments
{
    public interface IEnvironmentNameProvider
    {
        EnvironmentName CurrentEnvironment { get; }
        bool IsDebug { get; }
    }
}
