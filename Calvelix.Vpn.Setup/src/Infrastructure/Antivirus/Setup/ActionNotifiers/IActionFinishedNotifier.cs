/*
 * Declares a nullable Finished event that carries a bool, and an Unsubscribe call.
 */
namespace Calvelix.Infrastructure.Antivirus.Setup.ActionNotifiers
{
    public interface IActionFinishedNotifier
    {
        event Action<bool>? Finished;

        void Unsubscribe();
    }
}
