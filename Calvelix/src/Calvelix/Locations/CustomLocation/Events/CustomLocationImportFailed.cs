namespace Calvelix.Locations.CustomLocation.Events;

/// <summary>
/// Importing a custom location failed.
/// </summary>
public record CustomLocationImportFailed;
