using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Calvelix.Controls.CustomComponents.ValueComponent;
using ValueComponent = Calvelix.Controls.CustomComponents.ValueComponent.ValueComponent;

namespace Calvelix.Products.Vpn.VpnDashboard.ConnectionMetrics.Views;

public partial class ConnectionTimeView : Controls.CustomComponents.ValueComponent.ValueComponent
{
}
