namespace Calvelix.Locations.CustomLocation.Events;

/// <summary>
/// A custom location was imported from this configuration file.
/// </summary>
public record CustomLocationImported(string FileName);
