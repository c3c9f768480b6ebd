using Calvelix.Anonymous.Authentication.Templates;

namespace Calvelix.Features.ManualConnect.Views;

public partial class ManualConnectionFormView : AuthenticationTemplateControl
{
    /// <summary>
    /// InitializeComponent loads the XAML markup; the control stays empty without it.
    /// </summary>
    public ManualConnectionFormView()
    {
        InitializeComponent();
    }
}
