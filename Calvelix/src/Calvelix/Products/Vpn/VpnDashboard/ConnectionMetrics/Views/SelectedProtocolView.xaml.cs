using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Calvelix.Products.Vpn.VpnDashboard.ConnectionMetrics.Views;

public partial class SelectedProtocolView : Controls.CustomComponents.ValueComponent.ValueComponent
{
}
