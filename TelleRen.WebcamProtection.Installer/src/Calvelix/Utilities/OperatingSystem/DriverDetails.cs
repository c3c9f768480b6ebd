/*
 * An immutable pair of a driver's service name and file path, set in the constructor.
 */
namespace Calvelix.Utilities.OperatingSystem
{
    public class DriverDetails
    {
        public DriverDetails(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; }

        public string Path { get; }
    }
}
