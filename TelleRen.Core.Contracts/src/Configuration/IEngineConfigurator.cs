/*
 * Asynchronous entry points for configuring the engine in general and its network protection.
 */
namespace TelleRen.Core.Contracts.Configuration
{
    public interface IEngineConfigurator
    {
        Task Configure();
        Task ConfigureNetProtection();
    }
}
