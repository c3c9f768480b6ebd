using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Updates;
using Calvelix.Domain.Updates.Events;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Remembers the update that the app was told it needs, for the settings screen opened later.
/// </summary>
public class AppUpdateObserver : IAppUpdateObserver, IHandle<ApplicationUpdateNeeded>
{
    public bool IsUpdateNeeded { get; private set; }

    public UpdateInfo UpdateInfo { get; private set; }

    public Task HandleAsync(ApplicationUpdateNeeded message, CancellationToken cancellationToken)
    {
        UpdateInfo = new UpdateInfo(message.Title, message.Description) { ReleaseStage = message.ReleaseStage };
        IsUpdateNeeded = true;
        return Task.CompletedTask;
    }
}
