using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Calvelix.Settings.ViewModels;

namespace Calvelix.Settings.Views
{
    public partial class NotificationSettingsView : UserControl
    {
        /// <summary>
        /// A category toggle passes its row and new state to the view model, which saves it; the
        /// row itself follows the saved state through the view model.
        /// </summary>
        private async void OnNotificationCategoryClicked(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton { DataContext: NotificationCategoryModel category } toggle
                && DataContext is NotificationSettingsViewModel viewModel)
            {
                await viewModel.ChangeNotificationCategoryStatusTo(category, toggle.IsChecked == true);
            }
        }
    }
}
