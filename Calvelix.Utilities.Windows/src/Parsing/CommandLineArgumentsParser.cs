using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Utilities.Windows.Parsing
{
    /// <summary>
    /// Reads the setup commands from the arguments, in their order: a plain argument such as
    /// --install-service is one command, and commands:"--a --b" holds several, split at the spaces.
    /// property:key-value and arg:Name-value are not commands: the analytics properties provider
    /// and the named-argument provider read them from the command line themselves.
    /// </summary>
    public class CommandLineArgumentsParser : ICommandLineArgumentsParser
    {
        private const string CommandsPrefix = "commands:";
        private const string PropertyPrefix = "property:";
        private const string ArgPrefix = "arg:";

        public string[] ParseSetupProgramCommandArguments(string[] args)
        {
            var commands = args
                .Where(a => !string.IsNullOrWhiteSpace(a))
                .SelectMany(ParseArgument)
                .ToArray();

            // Arguments that hold only properties or named values leave nothing to run.
            if (commands.Length == 0)
            {
                throw new ArgumentException("No commands in the arguments: " + string.Join(" ", args));
            }

            return commands;
        }

        private static IEnumerable<string> ParseArgument(string argument)
        {
            // The prefixes match as their readers match them: property: and commands: by case,
            // arg: ignoring case.
            if (argument.StartsWith(PropertyPrefix, StringComparison.Ordinal)
                || argument.StartsWith(ArgPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return Array.Empty<string>();
            }

            if (argument.StartsWith(CommandsPrefix, StringComparison.Ordinal))
            {
                // The shell normally takes the quotes off; they are trimmed in case it did not.
                return argument
                    .TrimStart(CommandsPrefix)
                    .Trim('"')
                    .Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            }

            return new[] { argument.Trim() };
        }
    }
}
