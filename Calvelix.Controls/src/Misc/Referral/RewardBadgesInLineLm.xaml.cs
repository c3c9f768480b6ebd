/*
 * Code-behind whose constructor only loads the XAML-defined content.
 */
namespace Calvelix.Controls.Misc.Referral;

public partial class RewardBadgesInLineLm
{
    public RewardBadgesInLineLm()
    {
        InitializeComponent();
    }
}
