using System.Windows.Controls;
using Calvelix.Features.Referral.ViewModels;

namespace Calvelix.Features.Referral.Views
{
    public partial class LegacyReferralView : UserControl
    {
        /// <summary>
        /// The copy box has copied the link to the clipboard; HandleCopyLinkClicked records it.
        /// </summary>
        private async void OnCopyLinkClicked(object? sender, EventArgs e)
        {
            if (DataContext is LegacyReferralViewModel viewModel)
            {
                await viewModel.HandleCopyLinkClicked();
            }
        }
    }
}
