using System.Windows;
using Calvelix.Anonymous.Authentication.Templates;
using Calvelix.Domain.Locations;
using Calvelix.Features.ManualConnect.ViewModels;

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

    /// <summary>
    /// A saved setup's row passes its index to SetCurrentLocation, which the naming conventions cannot pass.
    /// </summary>
    private void OnPreviousLocationClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is ManualConnectionFormViewModel viewModel && ((FrameworkElement)sender).DataContext is ManualLocation location)
        {
            viewModel.SetCurrentLocation(viewModel.PreviousLocations.IndexOf(location));
        }
    }
}
