/*
 * View model for a screen that sends the user to the Windows Update page of Windows Settings. The
 * constructor passes the event aggregator and analytics controller to AppScreen and wraps
 * OpenWindowsSettings in an async command for the view to bind.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Domain.Analytics;

namespace TelleRen.Support.ViewModels
{
    public class WindowsUpdateRequiredAntivirusViewModel : AppScreen
    {
        private readonly IProcessStarter _processStarter;

        public WindowsUpdateRequiredAntivirusViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IProcessStarter processStarter)
            : base(eventAggregator, analyticsController)
        {
            _processStarter = processStarter;
            OpenWindowsSettingsCommand = new AsyncRelayCommand(OpenWindowsSettings);
        }

        public AsyncRelayCommand OpenWindowsSettingsCommand { get; }

        private Task OpenWindowsSettings()
        {
            // The ms-settings URI is resolved by Windows to a Settings page rather than to an
            // executable; the method then returns a completed task only to fit AsyncRelayCommand.
            _processStarter.Start("ms-settings:windowsupdate");
            return Task.CompletedTask;
        }
    }
}
