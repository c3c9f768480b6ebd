using System.Windows;
using Calvelix.AlternativeID.ViewModels;
using Calvelix.Domain.AlternativeId.Models;

namespace Calvelix.AlternativeID.Views;

public partial class ProfileDetailsView
{
    public ProfileDetailsView()
    {
        // Builds the AltIdCreatePersona and Emails elements that Caliburn.Micro binds by name.
        InitializeComponent();
    }

    /// <summary>
    /// A proxy address's button has copied it (CopyToClipboardBehavior); HandleProxyEmailCopied takes
    /// its row, which the naming conventions cannot pass.
    /// </summary>
    private async void OnProxyEmailClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is ProfileDetailsViewModel viewModel && ((FrameworkElement)sender).DataContext is Email email)
        {
            await viewModel.HandleProxyEmailCopied(email);
        }
    }
}
