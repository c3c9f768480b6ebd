/*
 * Exposes one read-only IsEnabled flag for implementations to report.
 */
namespace Calvelix.Settings.Observers;

public interface IStatusNotificationsObserver
{
    bool IsEnabled { get; }
}
