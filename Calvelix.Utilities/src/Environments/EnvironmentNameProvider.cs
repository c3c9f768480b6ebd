/*
 * Reports a fixed environment: the constructor always sets Release, so IsRelease is true and
 * IsDebug is false for every instance.
 */
namespace Calvelix.Utilities.Environments;

public sealed class EnvironmentNameProvider : IEnvironmentNameProvider
{
    public EnvironmentNameProvider()
    {
        CurrentEnvironment = EnvironmentName.Release;
    }

    public bool IsDebug => CurrentEnvironment == EnvironmentName.Debug;
    public bool IsRelease => CurrentEnvironment == EnvironmentName.Release;
    public EnvironmentName CurrentEnvironment { get; }
}
