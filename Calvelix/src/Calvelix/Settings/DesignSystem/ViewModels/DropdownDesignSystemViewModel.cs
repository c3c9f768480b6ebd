using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Settings.DesignSystem.Events;

namespace Calvelix.Settings.DesignSystem.ViewModels;

/// <summary>
/// Preview of the dropdown component; follows the busy and inverted preview modes.
/// </summary>
public class DropdownDesignSystemViewModel : Screen,
    IHandle<IsBusyDesignSystemComponentsModeChanged>,
    IHandle<IsInvertedDesignSystemComponentsModeChanged>
{
    /// <summary>
    /// Both stay false until the first mode message arrives.
    /// </summary>
    private bool _isBusy;
    private bool _isInverted;

    public DropdownDesignSystemViewModel(IEventAggregator eventAggregator)
    {
        // Handlers run on the UI thread, so the property change notifications raised by Set are
        // safe for bound views.
        eventAggregator.SubscribeOnUIThread(this);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => Set(ref _isBusy, value);
    }

    public bool IsInverted
    {
        get => _isInverted;
        set => Set(ref _isInverted, value);
    }

    public Task HandleAsync(IsBusyDesignSystemComponentsModeChanged message, CancellationToken cancellationToken)
    {
        IsBusy = message.IsBusyModeEnabled;
        return Task.CompletedTask;
    }

    public Task HandleAsync(IsInvertedDesignSystemComponentsModeChanged message, CancellationToken cancellationToken)
    {
        IsInverted = message.IsInvertedModeEnabled;
        return Task.CompletedTask;
    }
}
