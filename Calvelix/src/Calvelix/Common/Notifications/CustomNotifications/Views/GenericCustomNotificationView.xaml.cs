using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Utilities.Windows;

namespace Calvelix.Common.Notifications.CustomNotifications.Views;

/// <summary>
/// Interaction logic for GenericCustomNotificationView.xaml
/// </summary>
public partial class GenericCustomNotificationView : CustomNotificationBase
{
    /// <summary>
    /// All pop-up behaviour comes from CustomNotificationBase; this view adds only its layout.
    /// </summary>
    public GenericCustomNotificationView()
    {
        // Loads the layout from the view's XAML; without it the pop-up has no content.
        InitializeComponent();
    }

    /// <summary>
    /// The close button runs the model's CloseAction, a Func&lt;Task&gt; that the naming conventions
    /// cannot call.
    /// </summary>
    private async void OnCloseClick(object sender, System.Windows.RoutedEventArgs e)
    {
        if (DataContext is CustomNotificationViewModel viewModel)
        {
            await viewModel.CloseAction();
        }
    }
}
