/*
 * Three required strings set at initialization: command path, icon path and service name.
 */
namespace Calvelix.Utilities.ContextMenu.Options;

public record AntivirusContextMenuRegistryOptions
{
    public required string CmdPath { get; init; }
    public required string ContextMenuIconPath { get; init; }
    public required string ServiceName { get; init; }
}
