/*
 * Code-behind for this user control; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Features.Referral.Views
{
    public partial class ReferralSettingsButtonLegacyView : UserControl
    {
        public ReferralSettingsButtonLegacyView()
        {
            InitializeComponent();
        }
    }
}
