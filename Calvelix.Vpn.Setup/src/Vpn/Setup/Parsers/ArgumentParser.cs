/*
 * Turns argument text into typed values for CommandLineArgumentsProvider, and throws
 * ArgumentParseException rather than returning a default.
 */
using Calvelix.Vpn.Setup.Exceptions;

namespace Calvelix.Vpn.Setup.Parsers
{
    public class ArgumentParser : IArgumentParser
    {
        public bool ToBool(string value)
        {
            // bool.TryParse accepts only "true" or "false", in any letter case and with
            // surrounding whitespace. Anything else, including null or "1", throws.
            if (!bool.TryParse(value, out var boolValue))
                throw new ArgumentParseException("Failed to parse bool value");
            return boolValue;
        }
    }
}
