/*
 * Options record holding the required path of the configuration folder.
 */
namespace Calvelix.Service.Application.Options;

public record ConfigOptions
{
    public required string ConfigFolderPath { get; init; }
}
