using Calvelix.Anonymous.Authentication.Templates;

namespace Calvelix.LoginWithCode.Views;

/// <summary>
/// Interaction logic for LoginCodeDisplayView.xaml
/// </summary>
public partial class LoginCodeDisplayView : AuthenticationTemplateControl
{
    /// <summary>
    /// InitializeComponent builds the logo and the scroll viewer declared in the XAML.
    /// </summary>
    public LoginCodeDisplayView()
    {
        InitializeComponent();
    }
}
