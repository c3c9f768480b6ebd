/*
 * Code-behind that only loads the authentication template view's XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Anonymous.Authentication.Views;

public partial class AuthenticationTemplateView : UserControl
{
    public AuthenticationTemplateView()
    {
        InitializeComponent();
    }
}
