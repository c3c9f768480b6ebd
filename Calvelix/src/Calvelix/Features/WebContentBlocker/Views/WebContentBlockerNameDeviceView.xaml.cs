/*
 * User control for naming a device; its constructor only loads the XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Calvelix.Features.WebContentBlocker.Views;

/// <summary>
/// Interaction logic for WebContentBlockerNameDeviceView.xaml
/// </summary>
public partial class WebContentBlockerNameDeviceView : UserControl
{
    public WebContentBlockerNameDeviceView()
    {
        InitializeComponent();
    }
}
