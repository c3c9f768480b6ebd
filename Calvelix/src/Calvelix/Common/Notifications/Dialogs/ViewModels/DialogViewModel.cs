using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;

namespace Calvelix.Common.Notifications.Dialogs.ViewModels;

/// <summary>
/// The base of the dialogs that the dialog notifier shows. Two dialogs are the same dialog when
/// EqualsDialog says so, which lets the window manager find an open one again.
/// </summary>
public abstract class DialogViewModel : Screen
{
    protected DialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController)
    {
        EventAggregator = eventAggregator;
        AnalyticsController = analyticsController;
    }

    protected IEventAggregator EventAggregator { get; }

    protected IAnalyticsController AnalyticsController { get; }

    public string? DialogId { get; init; }

    /// <summary>
    /// What the dialog's close button does: close the dialog.
    /// </summary>
    public virtual Func<Task> CloseAction => () => TryCloseAsync();

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        await ActivateAsync();
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await DeactivateAsync(close);
        await base.OnDeactivateAsync(close, cancellationToken);
    }

    internal virtual Task ActivateAsync() => Task.CompletedTask;

    internal virtual Task DeactivateAsync(bool close) => Task.CompletedTask;

    protected abstract bool EqualsDialog(object obj);

    protected abstract int GetDialogHashCode();

    public override bool Equals(object? obj) => EqualsDialog(obj!);

    public override int GetHashCode() => GetDialogHashCode();
}
