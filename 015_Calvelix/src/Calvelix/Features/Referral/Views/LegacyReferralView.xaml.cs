using System.Windows.Controls;

namespace Calvelix.Features.Referral.Views
{
    public partial class LegacyReferralView : UserControl
    {
    }
}
