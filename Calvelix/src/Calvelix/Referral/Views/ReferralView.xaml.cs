using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Calvelix.Referral.ViewModels;

namespace Calvelix.Referral.Views;

/// <summary>
///     Interaction logic for ReferralView.xaml
/// </summary>
public partial class ReferralView : UserControl
{
    /// <summary>
    /// The copy box has copied the link to the clipboard; HandleCopyLinkClicked records it.
    /// </summary>
    private async void OnCopyLinkClicked(object? sender, EventArgs e)
    {
        if (DataContext is ReferralViewModel viewModel)
        {
            await viewModel.HandleCopyLinkClicked();
        }
    }
}
