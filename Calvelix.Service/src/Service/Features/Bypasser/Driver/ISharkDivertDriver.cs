/*
 * Declares an async running check, a synchronous installed check, and a start call that yields an
 * int.
 */
namespace Calvelix.Service.Features.Bypasser.Driver
{
    public interface ISharkDivertDriver
    {
        Task<bool> IsDriverRunning();

        bool IsInstalled();

        Task<int> StartDriver();
    }
}
