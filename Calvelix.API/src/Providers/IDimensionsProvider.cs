/*
 * Contract for string-keyed dimension maps: disconnect state comes back synchronously, while
 * custom dimensions are built asynchronously with flags choosing which sections to include.
 */
namespace Calvelix.API.Providers;

public interface IDimensionsProvider
{
    Dictionary<string, string> GetDisconnectState();
    Task<Dictionary<string, string>> GetCustomDimensions(
        bool isWithAddressInformation = false,
        bool isWithUserInfo = true,
        bool isWithQuickAutoConnectInfo = true);
}
