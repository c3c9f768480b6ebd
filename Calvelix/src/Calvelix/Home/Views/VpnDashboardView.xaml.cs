using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls;

namespace Calvelix.Home.Views;

public partial class VpnDashboardView : UserControl
{
}
