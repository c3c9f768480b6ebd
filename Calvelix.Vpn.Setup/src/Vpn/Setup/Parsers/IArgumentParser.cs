/*
 * Converts a string argument value into a boolean.
 */
namespace Calvelix.Vpn.Setup.Parsers;

public interface IArgumentParser
{
    bool ToBool(string value);
}
