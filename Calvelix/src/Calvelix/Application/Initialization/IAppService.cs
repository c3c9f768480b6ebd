/*
 * Queries and controls the main window: whether it is active or visible, bringing it to front, and
 * hiding it.
 */
namespace Calvelix.Application.Initialization;

public interface IAppService
{
    bool IsActive();
    bool IsWindowVisible();
    void BringAppToFront();
    void Hide();
}
