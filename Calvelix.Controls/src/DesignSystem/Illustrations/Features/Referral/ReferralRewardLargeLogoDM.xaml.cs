/*
 * UserControl code-behind whose constructor calls InitializeComponent to load the illustration
 * defined in its XAML.
 */
#nullable disable
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Illustrations.Features.Referral;

public partial class ReferralRewardLargeLogoDM : UserControl
{
    public ReferralRewardLargeLogoDM()
    {
        this.InitializeComponent();
    }
}
