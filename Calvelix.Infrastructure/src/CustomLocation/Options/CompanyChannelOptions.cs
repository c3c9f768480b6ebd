namespace Calvelix.Infrastructure.CustomLocation.Options;

/// <summary>
/// The "CompanyChannelOptions" settings section: a company build takes the company update channel
/// and may import custom locations, up to MaxCustomLocationsCount of them.
/// </summary>
public record CompanyChannelOptions
{
    public bool IsCompany { get; init; }

    public int MaxCustomLocationsCount { get; init; }
}
