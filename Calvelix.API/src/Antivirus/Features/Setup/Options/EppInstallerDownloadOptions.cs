/*
 * Holds the installer download address as a required, init-only setting.
 */
using System.ComponentModel.DataAnnotations;

namespace Calvelix.API.Antivirus.Features.Setup.Options;

public record EppInstallerDownloadOptions
{
    public required string DownloadUrl { get; init; }
}
