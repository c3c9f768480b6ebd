/*
 * WPF user control code-behind with no behavior beyond its empty constructor.
 */
using System.Windows.Controls;

namespace Calvelix.Features.ManualConnect.Views;

public partial class ConnectedView : UserControl
{
    public ConnectedView()
    {
    }
}
