/*
 * Looks up a named argument and returns its value as a boolean.
 */
namespace Calvelix.Vpn.Setup.Providers;

public interface IArgumentsProvider
{
    bool GetArgAsBool(string argName);
}
