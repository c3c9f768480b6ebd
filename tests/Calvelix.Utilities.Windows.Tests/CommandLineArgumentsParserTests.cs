using Calvelix.Utilities.Windows.Parsing;
using Xunit;

namespace Calvelix.Utilities.Windows.Tests;

public class CommandLineArgumentsParserTests
{
    private readonly ICommandLineArgumentsParser _parser = new CommandLineArgumentsParser();

    [Theory]
    [InlineData("commands:--restore-network-adapters --start-vpn-service")]
    [InlineData("commands:\"--restore-network-adapters --start-vpn-service\"")]
    public void Commands_argument_gives_its_verbs_in_order(string argument)
    {
        // The property argument adds no command.
        var commands = _parser.ParseSetupProgramCommandArguments([argument, "property:channel-beta"]);

        Assert.Equal(["--restore-network-adapters", "--start-vpn-service"], commands);
    }

    [Fact]
    public void Plain_verbs_keep_their_order_and_properties_and_named_arguments_are_left_out()
    {
        var commands = _parser.ParseSetupProgramCommandArguments(
            ["--install-service", "property:source-installer", "ARG:Silent-true", "commands:--start-service", "--register-deep-link-protocol"]);

        // Verbs from commands: keep their place among the plain verbs.
        Assert.Equal(["--install-service", "--start-service", "--register-deep-link-protocol"], commands);
    }

    [Theory]
    [InlineData("property:channel-beta", "arg:Silent-true")]
    [InlineData("commands:\"\"", "property:channel-beta")]
    public void Arguments_without_a_command_are_rejected(string first, string second)
    {
        Assert.Throws<ArgumentException>(() => _parser.ParseSetupProgramCommandArguments([first, second]));
    }
}
