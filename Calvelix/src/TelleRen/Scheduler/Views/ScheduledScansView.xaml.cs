#nullable enable
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TelleRen.Scheduler.Models;
using TelleRen.Scheduler.ViewModels;

namespace TelleRen.Scheduler.Views;

public partial class ScheduledScansView : UserControl
{
    /// <summary>
    /// Caliburn.Micro locates this view by its name.
    /// </summary>
    public ScheduledScansView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A row's check box passes its scan and new state to ToggleScheduledScan, which the naming
    /// conventions cannot pass.
    /// </summary>
    private async void OnToggleClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is ScheduledScansViewModel viewModel && ((FrameworkElement)sender).DataContext is ScheduledScanUiModel scheduledScan)
        {
            await viewModel.ToggleScheduledScan(scheduledScan, ((ToggleButton)sender).IsChecked == true);
        }
    }

    /// <summary>
    /// A row's edit button passes its scan to EditSchedule.
    /// </summary>
    private async void OnEditClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is ScheduledScansViewModel viewModel && ((FrameworkElement)sender).DataContext is ScheduledScanUiModel scheduledScan)
        {
            await viewModel.EditSchedule(scheduledScan);
        }
    }
}
