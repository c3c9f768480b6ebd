/*
 * Declares connection control through an async StartConnection that returns a bool and a
 * synchronous StopConnection. Availability changes are raised as a bool event.
 */
namespace Calvelix.Infrastructure.Antivirus.Managers.Interfaces
{
    public interface IAntivirusHubConnectionManager
    {
        bool IsConnected { get; }

        event EventHandler<bool> AntivirusServiceAvailabilityChanged;

        Task<bool> StartConnection();

        void StopConnection();
    }
}
