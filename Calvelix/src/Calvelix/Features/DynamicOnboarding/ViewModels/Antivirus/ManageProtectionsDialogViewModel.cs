/*
 * Backs the dialog where each antivirus protection can be switched on or off separately. All three
 * switches start enabled. SavePreferences reports one "av_modify_protections" event per switch
 * left off, passes the three values to the onboarding service without awaiting it, and closes the
 * dialog. Equality and hash code depend only on the type, so any two instances count as the same
 * dialog.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services.Antivirus;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus
{
    public class ManageProtectionsDialogViewModel : DialogViewModel
    {
        private readonly IAntivirusOnboardingService _onboardingService;

        private bool _shouldStartNetProtection;
        private bool _shouldStartRealtimeProtection;
        private bool _shouldStartScheduledScans;

        public ManageProtectionsDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IAntivirusOnboardingService onboardingService) : base(eventAggregator, analyticsController)
        {
            _onboardingService = onboardingService;

            SetDefaultProtectionValues();
        }

        public bool ShouldStartNetProtection
        {
            get => _shouldStartNetProtection;
            set => Set(ref _shouldStartNetProtection, value);
        }

        public bool ShouldStartRealtimeProtection
        {
            get => _shouldStartRealtimeProtection;
            set => Set(ref _shouldStartRealtimeProtection, value);
        }

        public bool ShouldStartScheduledScans
        {
            get => _shouldStartScheduledScans;
            set => Set(ref _shouldStartScheduledScans, value);
        }

        public async Task SavePreferences()
        {
            SendAntivirusProtectionsEvents();

            // Not awaited, so the dialog closes without waiting for the step to complete. Argument
            // order is net, realtime, scheduled.
            _onboardingService.CompleteStepWithPreferences(ShouldStartNetProtection, ShouldStartRealtimeProtection, ShouldStartScheduledScans).Forget();

            await TryCloseAsync();
        }

        protected override bool EqualsDialog(object obj)
        {
            // Any instance of exactly this type is equal, whatever its switch values. An instance
            // of a subclass is not.
            return obj.GetType() == typeof(ManageProtectionsDialogViewModel);
        }

        protected override int GetDialogHashCode()
        {
            // A constant for the type, which keeps it consistent with EqualsDialog.
            return typeof(ManageProtectionsDialogViewModel).GetHashCode();
        }

        private void SetDefaultProtectionValues()
        {
            ShouldStartNetProtection = true;
            ShouldStartRealtimeProtection = true;
            ShouldStartScheduledScans = true;
        }

        private void SendAntivirusProtectionsScreenEvent(string label)
        {
            AnalyticsController.TriggerOnboardingEvent(new EventData { Action = "av_modify_protections", Label = label }).Forget();
        }

        private void SendAntivirusProtectionsEvents()
        {
            // One event per disabled switch. With realtime and scans off, "real_time_off" and then
            // "scheduled_scans_off" are sent; with all switches on, nothing is sent.
            if (ShouldStartRealtimeProtection is false)
            {
                SendAntivirusProtectionsScreenEvent("real_time_off");
            }

            if (ShouldStartNetProtection is false)
            {
                SendAntivirusProtectionsScreenEvent("web_protection_off");
            }

            if (ShouldStartScheduledScans is false)
            {
                SendAntivirusProtectionsScreenEvent("scheduled_scans_off");
            }
        }
    }
}
