/*
 * Code-behind for a user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Features.Referral.Views;

public partial class ReferralSettingsButtonView : UserControl
{
    public ReferralSettingsButtonView()
    {
        InitializeComponent();
    }
}
