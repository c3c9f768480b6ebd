using System;
using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Domain.Analytics;

namespace Calvelix.Common.Notifications.Dialogs.ViewModels;

/// <summary>
/// A loader shown while work runs, with an optional text; one loader is open at a time.
/// </summary>
public class LoaderDialogViewModel : DialogViewModel
{
    public LoaderDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, LoaderDialogModel model)
        : base(eventAggregator, analyticsController)
    {
        Text = model.Text;
    }

    public string? Text { get; }

    protected override bool EqualsDialog(object obj) => obj is LoaderDialogViewModel;

    protected override int GetDialogHashCode() => typeof(LoaderDialogViewModel).GetHashCode();
}
