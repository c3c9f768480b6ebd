using Calvelix.Controls.Misc;
using System.Windows;
using System.Windows.Controls;
using TelleRen.ProtectionHistory.ViewModels;

namespace TelleRen.ProtectionHistory.Views;

public partial class ProtectionHistoryView : UserControl
{
    public ProtectionHistoryView()
    {
        // Loads the paired XAML; named elements stay null until this runs.
        InitializeComponent();
    }

    /// <summary>
    /// A history entry's button opens the entry's details, when the entry has them (its
    /// ClickAction is a delegate, which the convention binding cannot call).
    /// </summary>
    private async void OnItemClick(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is FrameworkElement { DataContext: IProtectionHistoryItemViewModel { ClickAction: { } openDetails } })
        {
            await openDetails();
        }
    }
}
