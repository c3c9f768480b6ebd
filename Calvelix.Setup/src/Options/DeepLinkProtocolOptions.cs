/*
 * Application name and executable path used to register the deep-link protocol.
 */
namespace Calvelix.Setup.Options;

public record DeepLinkProtocolOptions
{
    public const string ConfigurationSection = "DeepLinkProtocol";

    public required string AppName { get; init; }

    public required string AppPath { get; init; }
}
