/*
 * Paywall screen on the SplitScreenBase layout; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;
using Calvelix.Controls.Layout;

namespace Calvelix.Features.WebContentBlocker.Views;

public partial class WebContentBlockerPayWallScreenView : SplitScreenBase
{
    public WebContentBlockerPayWallScreenView()
    {
        InitializeComponent();
    }
}
