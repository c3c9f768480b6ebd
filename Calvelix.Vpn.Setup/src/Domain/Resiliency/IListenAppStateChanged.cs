/*
 * Declares a listener callback that receives the new AppState.
 */
namespace Calvelix.Domain.Resiliency
{
    public interface IListenAppStateChanged
    {
        void OnAppStateChanged(AppState state);
    }
}
