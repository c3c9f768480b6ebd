/*
 * Contract with synchronous Wi-Fi SSID, security and trust checks, plus an asynchronous
 * Initialize.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.WiFi
{
    public interface IWiFiManager
    {
        string GetWiFiSsid();

        bool IsCurrentWifiSecure();

        bool IsCurrentWifiTrusted();

        Task Initialize();
    }
}
