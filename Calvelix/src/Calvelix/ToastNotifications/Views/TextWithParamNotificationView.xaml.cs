namespace Calvelix.ToastNotifications.Views;

/// <summary>
/// Interaction logic for TextWithParamNotificationView.xaml
/// </summary>
public partial class TextWithParamNotificationView
{
    /// <summary>
    /// Loads the XAML markup; the UserControl base type is declared there.
    /// </summary>
    public TextWithParamNotificationView() => InitializeComponent();
}
