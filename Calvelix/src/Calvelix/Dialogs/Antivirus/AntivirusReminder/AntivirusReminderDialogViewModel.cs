/*
 * Drives the dialog where the user picks a date for an antivirus reminder. When a view attaches,
 * the date held by the reminder observer is loaded into SelectedReminderDate, or DateTime.MinValue
 * if there is none, and the setter then raises IsInitialReminderDateSet. Closing and saving both
 * close the dialog first and send a button-click analytics event. Saving then passes the selected
 * date to the reminder manager.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusReminder.Observers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Utilities;

namespace Calvelix.Dialogs.Antivirus.AntivirusReminder;

public class AntivirusReminderDialogViewModel : DialogScreen
{
    private readonly IAntivirusReminderManager _antivirusReminderManager;
    private readonly IAnalyticsController _analyticsController;
    private readonly IAntivirusReminderObserver _antivirusReminderObserver;

    private DateTime _selectedReminderDate;
    private bool _isReminderDateFullySet;
    private bool _isInitialReminderDateSet;

    public AntivirusReminderDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, ILegacyDialogManager dialogManager, IAntivirusReminderManager antivirusReminderManager, ICultureController cultureController, IAntivirusReminderObserver antivirusReminderObserver) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _antivirusReminderManager = antivirusReminderManager;
        _analyticsController = analyticsController;
        _antivirusReminderObserver = antivirusReminderObserver;
    }

    public delegate AntivirusReminderDialogViewModel Factory();

    public DateTime SelectedReminderDate
    {
        get => _selectedReminderDate;
        set
        {
            Set(ref _selectedReminderDate, value);
            // Every assignment raises this flag, including the first one from OnViewAttached, and
            // nothing here sets it back to false.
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

    public System.Action ExitAction => async () =>
    {
        await TryCloseAsync();
        SendAntivirusReminderButtonClickEvent("Close");
    };

    public async Task SaveAntivirusReminder()
    {
        await TryCloseAsync();
        SendAntivirusReminderButtonClickEvent("Save");

        // The date is read after the dialog has closed, so it is whatever was bound when Save was
        // pressed. If no reminder existed and the user changed nothing, DateTime.MinValue is
        // passed on unchanged.
        await _antivirusReminderManager.UpdateAntivirusReminder(SelectedReminderDate);
    }

    /// <summary>
    /// Loads the stored reminder date each time a view attaches to this model.
    /// </summary>
    protected override void OnViewAttached(object view, object context)
    {
        SetInitialReminderDate();
    }

    private void SetInitialReminderDate()
    {
        SelectedReminderDate = GetReminderDate(_antivirusReminderObserver.AntivirusReminder);
    }

    private void SendAntivirusReminderButtonClickEvent(string action)
    {
        // The analytics task is handed to Forget rather than awaited, so callers do not wait on
        // it.
        _analyticsController.TriggerButtonClickEvent("AntivirusSetAReminder", action).Forget();
    }

    private static DateTime GetReminderDate(Calvelix.Utilities.Functional.Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> reminder)
    {
        // An empty option yields DateTime.MinValue as a placeholder date.
        return reminder.HasValue ? reminder.Value.ReminderDate : DateTime.MinValue;
    }
}
