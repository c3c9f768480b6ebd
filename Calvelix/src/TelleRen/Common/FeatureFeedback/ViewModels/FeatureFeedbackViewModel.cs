using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Languages;
using Calvelix.Domain.Analytics;
using Calvelix.ToastNotifications;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.FeatureFeedback.ViewModels;

/// <summary>
/// Toast asking whether a feature is useful (FeatureFeedbackView). Each answer runs the feature's
/// own handling and then closes the toast.
/// </summary>
public abstract class FeatureFeedbackViewModel : ToastNotification
{
    protected FeatureFeedbackViewModel(IScheduler scheduler, IEventAggregator eventAggregator, IAnalyticsController analyticsController, TimeSpan? autoCloseAfter = null)
        : base(scheduler, eventAggregator, analyticsController, autoCloseAfter)
    {
    }

    public abstract ITranslation Title { get; }

    public async Task AnswerYes()
    {
        await OnAnsweredYes();
        await CloseAsync();
    }

    public async Task AnswerNo()
    {
        await OnAnsweredNo();
        await CloseAsync();
    }

    protected abstract Task OnAnsweredYes();

    protected abstract Task OnAnsweredNo();
}
