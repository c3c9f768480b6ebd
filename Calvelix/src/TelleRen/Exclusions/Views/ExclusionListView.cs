using System.Windows;
using System.Windows.Controls;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using TelleRen.Exclusions.ViewModels;

namespace TelleRen.Exclusions.Views;

public partial class ExclusionListView : UserControl
{
    /// <summary>
    /// Builds the exclusion list's visual tree from its paired XAML.
    /// </summary>
    public ExclusionListView() => InitializeComponent();

    /// <summary>
    /// A row's delete button asks the list to remove that row's exclusion; the delete methods take
    /// the exclusion, so the convention binding cannot call them.
    /// </summary>
    private async void OnDeleteClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is not ExclusionListViewModel list)
        {
            return;
        }

        switch (((FrameworkElement)sender).DataContext)
        {
            case ScanExclusion exclusion:
                await list.Delete(exclusion);
                break;
            case WebExclusion exclusion:
                await list.DeleteWebExclusion(exclusion);
                break;
        }
    }
}
