/*
 * Turns local network access on or off; both methods take a save flag that defaults to true.
 */
namespace Calvelix.Domain.Settings.LocalNetwork;

public interface ILocalNetworkClient
{
    Task EnableLocalNetwork(bool shouldSaveNewStateToDb = true);
    Task DisableLocalNetwork(bool isLanVisible, bool isMaliciousLocalNetworkDetectionEnabled,
        bool shouldSaveNewStateToDb = true);
}
