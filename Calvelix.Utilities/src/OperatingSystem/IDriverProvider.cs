/*
 * Declares driver lookups by name that return FluentResults Result values.
 */
using FluentResults;

namespace Calvelix.Utilities.OperatingSystem;

public interface IDriverProvider
{
    Result<DriverDetails> GetDriverDetails(string driverName);

    Result<bool> DriverExists(string driverName);
}
