/*
 * Declares a lookup of DriverDetails by driver name.
 */
namespace Calvelix.Utilities.OperatingSystem
{
    public interface IDriverProvider
    {
        DriverDetails GetDriverDetails(string driverName);
    }
}
