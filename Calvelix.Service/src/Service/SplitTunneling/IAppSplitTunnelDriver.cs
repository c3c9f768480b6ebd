/*
 * Checks whether the app split-tunnel driver is running and starts it; starting yields an integer
 * result.
 */
namespace Calvelix.Service.SplitTunneling;

public interface IAppSplitTunnelDriver
{
    bool IsDriverRunning();

    Task<int> StartDriver();
}
