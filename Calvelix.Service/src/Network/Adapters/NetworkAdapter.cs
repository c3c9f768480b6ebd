/*
 * Holds an adapter identifier and name. Get looks an adapter up by device name in NetworkHelper's
 * information list and builds one only for an entry that passes the media type checks.
 */
namespace Calvelix.Network.Adapters
{
    using System.Linq;

    public class NetworkAdapter
    {
        private readonly string deviceId;
        private readonly string name;

        internal NetworkAdapter(string id, string name)
        {
            this.deviceId = id;
            this.name = name;
        }

        public string Id => this.deviceId;

        public string Name => this.name;

        public static NetworkAdapter Get(string name)
        {
            var allConnections = NetworkHelper.GetInformation(0);

            var hit = allConnections.FirstOrDefault(x => x.DeviceName == name);
            if (hit.DeviceName != name)
            {
                return null;
            }

            // An entry whose media type is not 1, or whose physical media type is zero, yields
            // null. The result's Id is the physical media type rendered as text, not the device
            // name.
            if (hit.MediaType != 1 || hit.PhysicalMediaType == 0)
            {
                return null;
            }

            return new NetworkAdapter(hit.PhysicalMediaType.ToString(), hit.DeviceName);
        }
    }
}
