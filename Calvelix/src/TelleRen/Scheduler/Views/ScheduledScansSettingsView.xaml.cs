/*
 * Code-behind for the scheduled scans settings view; the constructor only loads its XAML markup.
 */
namespace TelleRen.Scheduler.Views;

public partial class ScheduledScansSettingsView
{
    public ScheduledScansSettingsView()
    {
        InitializeComponent();
    }
}
