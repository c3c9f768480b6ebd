/*
 * Looks up details of an operating-system driver by its name.
 */
namespace Calvelix.Utilities.OperatingSystem
{
    public interface IDriverProvider
    {
        DriverDetails GetDriverDetails(string driverName);
    }
}
