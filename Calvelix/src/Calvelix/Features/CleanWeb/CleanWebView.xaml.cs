using System.Windows.Controls;

namespace Calvelix.Features.CleanWeb;

public partial class CleanWebView : UserControl
{
    public CleanWebView()
    {
        // Builds the controls declared in the XAML; this must run before any named element is
        // used.
        InitializeComponent();
    }
}
