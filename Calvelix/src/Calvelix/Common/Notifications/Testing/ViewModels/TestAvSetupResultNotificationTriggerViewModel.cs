/*
 * Builds an AntivirusSetupFinished event from values chosen in the UI and publishes it through the
 * inherited event aggregator, so the antivirus setup-result notification can be raised on demand.
 * The constructor fills three option lists from enum members (failure reason, setup reason and
 * setup step) and preselects the first entry of each. ShowNotificationCommand runs
 * ShowAvSetupResult, which reads the current selections and the two boolean toggles. Dispose
 * releases the five reactive properties.
 */
using CommunityToolkit.Mvvm.Input;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Application;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using System.Reactive.Disposables;
using System.Reactive;
using System.Reactive.Linq;
using Calvelix.Utilities;
using Calvelix.Common.Notifications.Options;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Antivirus;

namespace Calvelix.Common.Notifications.Testing.ViewModels;

public class TestAvSetupResultNotificationTriggerViewModel : AppScreen, IDisposable
{
    public TestAvSetupResultNotificationTriggerViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController) :
        base(eventAggregator, analyticsController)
    {
        // The option lists are deferred LINQ queries, so each enumeration runs Select again and
        // builds new model instances; First() throws if the enum has no members.
        FailureReasonTypes = GetFailureReasons();
        SelectedFailureReason = new ReactiveProperty<TestSetupFailureReasonModel>(FailureReasonTypes.First());

        SetupReasonTypes = GetSetupReasons();
        SelectedSetupReason = new ReactiveProperty<TestSetupReasonModel>(SetupReasonTypes.First());

        SetupStepTypes = GetSetupSteps();
        SelectedSetupStep = new ReactiveProperty<TestSetupStepModel>(SetupStepTypes.First());

        // The canExecute lambda reads the command through a closure, which works because it is
        // only evaluated after the assignment; it reports false while a previous run is still in
        // progress.
        ShowNotificationCommand = new AsyncRelayCommand(ShowAvSetupResult, () => !ShowNotificationCommand.IsRunning);
    }

    public IReactiveProperty<TestSetupStepModel> SelectedSetupStep { get; set; }
    public IEnumerable<TestSetupStepModel> SetupStepTypes { get; set; }

    public IReactiveProperty<TestSetupReasonModel> SelectedSetupReason { get; set; }
    public IEnumerable<TestSetupReasonModel> SetupReasonTypes { get; set; }

    public IEnumerable<TestSetupFailureReasonModel> FailureReasonTypes { get; set; }
    public AsyncRelayCommand ShowNotificationCommand { get; set; }
    public IReactiveProperty<TestSetupFailureReasonModel> SelectedFailureReason { get; set; }

    public IReactiveProperty<bool> IsDelayed { get; set; } = new ReactiveProperty<bool>();

    public IReactiveProperty<bool> IsRebootNeeded { get; set; } = new ReactiveProperty<bool>();

    public void Dispose()
    {
        SelectedSetupStep.Dispose();
        SelectedSetupReason.Dispose();
        IsDelayed.Dispose();
        IsRebootNeeded.Dispose();
        SelectedFailureReason.Dispose();
    }

    public async Task ShowAvSetupResult()
    {
        // The command stays running through the five-second wait, so canExecute keeps returning
        // false until publishing completes.
        if (IsDelayed.Value)
        {
            await Task.Delay(TimeSpan.FromSeconds(5));
        }

        // Success is derived rather than chosen: picking FailureReason.None gives WasSuccess true
        // with Reason None, and any other reason gives WasSuccess false; PreviousSetupDetails is
        // always the fixed pair (None, DateTime.MinValue).
        var notificationMessage = new AntivirusSetupFinished
        {
            IsRebootNeeded = IsRebootNeeded.Value,
            LastStepExecuted = SelectedSetupStep.Value.Type,
            PreviousSetupDetails = (FailureReason.None, DateTime.MinValue),
            Reason = SelectedFailureReason.Value.Type,
            SetupReason = SelectedSetupReason.Value.Type,
            WasSuccess = SelectedFailureReason.Value.Type == FailureReason.None
        };

        // Handlers run on the calling thread, and the await completes only after they have run.
        await EventAggregator.PublishOnCurrentThreadAsync(notificationMessage);
    }

    /// <summary>
    /// One model per enum member, titled with the member name; Enum.GetValues orders members by
    /// underlying value, so the preselected entry is the lowest-valued member.
    /// </summary>
    private static IEnumerable<TestSetupFailureReasonModel> GetFailureReasons()
    {
        return Enum.GetValues(typeof(FailureReason))
            .OfType<FailureReason>()
            .Select(value => new TestSetupFailureReasonModel
            {
                Type = value,
                Title = value.ToString()
            });
    }

    private static IEnumerable<TestSetupReasonModel> GetSetupReasons()
    {
        // The type is written fully qualified, so the enum is resolved from the Setup.Models
        // namespace.
        return Enum.GetValues(typeof(Domain.Antivirus.Setup.Models.SetupReason))
            .OfType<Domain.Antivirus.Setup.Models.SetupReason>()
            .Select(value => new TestSetupReasonModel
            {
                Type = value,
                Title = value.ToString()
            });
    }

    private static IEnumerable<TestSetupStepModel> GetSetupSteps()
    {
        return Enum.GetValues(typeof(AntivirusSetupStep))
            .OfType<AntivirusSetupStep>()
            .Select(value => new TestSetupStepModel
            {
                Type = value,
                Title = value.ToString()
            });
    }
}
