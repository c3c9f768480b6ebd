/*
 * Declares one synchronous boolean query, IsAppInForeground, for implementations to answer.
 */
namespace Calvelix.Application.AppWindowState;

public interface IAppWindowStateObserver
{
    bool IsAppInForeground();
}
