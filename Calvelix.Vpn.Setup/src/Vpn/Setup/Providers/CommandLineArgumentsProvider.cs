/*
 * Supplies typed command-line arguments written as "arg:" followed by a name, a dash and a value.
 * On the first lookup the process's arguments are read once into a dictionary whose names ignore
 * letter case. Each lookup then finds the raw text by name and hands it to IArgumentParser for
 * conversion. A missing name throws ArgumentMissingException, and a failure while reading the
 * arguments throws ArgumentsReadException.
 */
using Calvelix.Utilities;
using Calvelix.Vpn.Setup.Exceptions;
using Calvelix.Vpn.Setup.Parsers;
using System;
using System.Collections.Generic;
using System.Linq;
using Environment = Calvelix.Utilities.Environments.IEnvironment;
using System.Threading;

namespace Calvelix.Vpn.Setup.Providers
{
    public class CommandLineArgumentsProvider : IArgumentsProvider
    {
        private const string ArgStart = "arg:";

        private readonly Environment _environment;
        private readonly IArgumentParser _parser;
        private readonly Lazy<IReadOnlyDictionary<string, string>> _argumentsLazy;

        public CommandLineArgumentsProvider(Environment environment, IArgumentParser parser)
        {
            this._environment = environment;
            this._parser = parser;
            // ExecutionAndPublication makes concurrent first lookups run GetArguments only once.
            // Because a value factory is used, an exception from the factory is cached, and every
            // later lookup rethrows the same ArgumentsReadException.
            this._argumentsLazy = new Lazy<IReadOnlyDictionary<string, string>>(GetArguments, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public bool GetArgAsBool(string argName)
        {
            return GetArgumentValue(argName, _parser.ToBool);
        }

        private T GetArgumentValue<T>(string argName, Func<string, T> parse)
        {
            // Lookups ignore case, so a request for "SILENT" finds an argument given as
            // arg:silent-true.
            if (!_argumentsLazy.Value.TryGetValue(argName, out var value))
                throw new ArgumentMissingException($"Argument {argName} is missing");
            return parse(value);
        }

        private IReadOnlyDictionary<string, string> GetArguments()
        {
            try
            {
                // Only arguments with the arg: prefix, in any case, are kept, and the prefix is
                // removed. The first piece of the split becomes the key and the last piece the
                // value. Two arguments whose names differ only in case make ToDictionary throw.
                return _environment.GetCommandLineArgs()
                    .Where(v => v.StartsWith(ArgStart, StringComparison.OrdinalIgnoreCase))
                    .Select(v => v.TrimStart(ArgStart, StringComparison.OrdinalIgnoreCase))
                    .Select(v => v.SplitOnFirst('-'))
                    .ToDictionary(v => v.First(), v => v.Last(), StringComparer.OrdinalIgnoreCase);
            }
            catch (Exception e)
            {
                // Any failure while building the dictionary, including a duplicate name, is
                // wrapped here, so callers see one exception type whose inner exception holds the
                // cause.
                throw new ArgumentsReadException("Failed to read command line arguments", e);
            }
        }
    }
}
