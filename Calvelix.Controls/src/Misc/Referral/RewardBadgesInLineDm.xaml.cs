/*
 * Code-behind that only loads this control's XAML-defined content.
 */
namespace Calvelix.Controls.Misc.Referral;

public partial class RewardBadgesInLineDm
{
    public RewardBadgesInLineDm()
    {
        InitializeComponent();
    }
}
