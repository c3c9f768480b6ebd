using Calvelix.Controls.Layout;
using Calvelix.Features.Referral.ViewModels;

namespace Calvelix.Features.Referral.Views
{
    public partial class ReferralWithSocialsView : SplitScreenBase
    {
        public ReferralWithSocialsView()
        {
            // Loads the XAML-defined content onto the split-screen base layout.
            InitializeComponent();
        }

        /// <summary>
        /// The copy box has copied the link to the clipboard; HandleCopyLinkClicked records it.
        /// </summary>
        private async void OnCopyLinkClicked(object? sender, EventArgs e)
        {
            if (DataContext is ReferralWithSocialsViewModel viewModel)
            {
                await viewModel.HandleCopyLinkClicked();
            }
        }
    }
}
