/*
 * Gives an optimal location in two forms, plain and validated, each wrapped in an Option that may
 * be empty.
 */
using Calvelix.Domain.Locations;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Settings.Locations.QuickConnect;

public interface IQuickConnect
{
    Task<Option<Location>> GetOptimalLocation();
    Task<Option<Location>> GetValidatedOptimalLocation();
}
