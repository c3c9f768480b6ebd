using System.Windows.Controls;

namespace Calvelix.Features.Alert.Views;

public partial class AlertConductorView : UserControl
{
    /// <summary>
    /// The code-behind only loads the XAML; the conductor view model drives the content.
    /// </summary>
    public AlertConductorView()
    {
        InitializeComponent();
    }
}
