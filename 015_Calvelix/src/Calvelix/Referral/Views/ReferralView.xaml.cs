using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Referral.Views;

/// <summary>
///     Interaction logic for ReferralView.xaml
/// </summary>
public partial class ReferralView : UserControl
{
}
