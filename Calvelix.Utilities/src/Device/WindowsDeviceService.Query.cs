using System.Management;

namespace Calvelix.Utilities.Device
{
    public partial class WindowsDeviceService
    {
        /// <summary>
        /// Returns the first row of the WMI query, or null when it yields none.
        /// </summary>
        private static ManagementBaseObject GetQueryResult(string query)
        {
            using var searcher = new ManagementObjectSearcher(query);
            using ManagementObjectCollection.ManagementObjectEnumerator enumerator = searcher.Get().GetEnumerator();

            return enumerator.MoveNext() ? enumerator.Current : null;
        }
    }
}
