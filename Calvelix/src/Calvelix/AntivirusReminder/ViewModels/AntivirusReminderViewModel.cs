/*
 * Backs a screen for picking, saving or deleting an antivirus reminder date. When the view
 * attaches, the picker is seeded from the reminder the observer currently holds, or
 * DateTime.MinValue if there is none. Saving passes the chosen date to the reminder manager,
 * deleting passes null. Both then navigate back and fire an analytics settings-change event
 * labelled Save or Delete.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.AntivirusReminder.Observers;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
namespace Calvelix.AntivirusReminder.ViewModels;

public class AntivirusReminderViewModel : AppScreen, IWithHeader
{
    private readonly IAntivirusReminderManager _antivirusReminderManager;
    private readonly IAnalyticsController _analyticsController;
    private readonly IAntivirusReminderObserver _antivirusReminderObserver;
    private readonly IAppNavigator _appNavigator;

    private DateTime _selectedReminderDate;
    private bool _isInitialReminderDateSet;
    private bool _isReminderDateFullySet;

    public AntivirusReminderViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAntivirusReminderManager antivirusReminderManager,
        IAntivirusReminderObserver antivirusReminderObserver,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _antivirusReminderManager = antivirusReminderManager;
        _analyticsController = analyticsController;
        _antivirusReminderObserver = antivirusReminderObserver;
        _appNavigator = appNavigator;
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("AntivirusReminder_Title")
        };
    }

    public DateTime SelectedReminderDate
    {
        get => _selectedReminderDate;
        set
        {
            // Any assignment, including the seeding in SetInitialReminderDate, also flips
            // IsInitialReminderDateSet to true. So the flag is true once the view attaches, even
            // when no reminder exists.
            Set(ref _selectedReminderDate, value);
            IsInitialReminderDateSet = true;
        }
    }

    public bool IsInitialReminderDateSet
    {
        get => _isInitialReminderDateSet;
        set => Set(ref _isInitialReminderDateSet, value);
    }
    
    public bool IsReminderDateFullySet
    {
        get => _isReminderDateFullySet;
        set => Set(ref _isReminderDateFullySet, value);
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    public async Task SaveAntivirusReminder()
    {
        // The manager is updated before navigating away. If the update throws, neither navigation
        // nor analytics happen.
        await _antivirusReminderManager.UpdateAntivirusReminder(SelectedReminderDate);
        await _appNavigator.GoToPreviousScreen();
        // Analytics is fired after navigation and not awaited; Forget discards the task so the
        // screen does not wait on it.
        SendAntivirusReminderSettingsChangeEvent("Save");
    }

    public async Task DeleteAntivirusReminder()
    {
        // Null is what clears the reminder, as opposed to a date in Save.
        await _antivirusReminderManager.UpdateAntivirusReminder(null);
        await _appNavigator.GoToPreviousScreen();
        SendAntivirusReminderSettingsChangeEvent("Delete");
    }

    protected override void OnViewAttached(object view, object context)
    {
        // Seeding here rather than in the constructor reads the observer's reminder each time a
        // view is attached.
        SetInitialReminderDate();
    }

    private void SetInitialReminderDate()
    {
        SelectedReminderDate = GetReminderDate(_antivirusReminderObserver.AntivirusReminder);
    }

    private void SendAntivirusReminderSettingsChangeEvent(string label)
    {
        _analyticsController.TriggerSettingsChangeEvent(new EventData
        {
            Action = "AntivirusSetAReminder",
            Label = label
        }).Forget();
    }

    private static DateTime GetReminderDate(Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> antivirusReminder)
    {
        // DateTime.MinValue stands in for "no reminder" so the picker always gets a value.
        return antivirusReminder.HasValue ? antivirusReminder.Value!.ReminderDate : DateTime.MinValue;
    }
}
