/*
 * Welcome screen built on the SplitScreenBase layout; the code-behind holds no logic beyond
 * loading its XAML markup.
 */
using System.Windows.Controls;
using Calvelix.Controls.Layout;

namespace Calvelix.Features.WebContentBlocker.Views;

/// <summary>
/// Interaction logic for WebContentBlockerWelcomeScreenView.xaml
/// </summary>
public partial class WebContentBlockerWelcomeScreenView : SplitScreenBase
{
    public WebContentBlockerWelcomeScreenView()
    {
        InitializeComponent();
    }
}
