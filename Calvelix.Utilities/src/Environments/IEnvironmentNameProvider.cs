/*
 * Exposes the current environment name plus debug and release flags as properties.
 */
namespace Calvelix.Utilities.Environments;

public interface IEnvironmentNameProvider
{
    public EnvironmentName CurrentEnvironment { get; }

    public bool IsDebug { get; }

    public bool IsRelease { get; }
}
