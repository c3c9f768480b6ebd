using System.Windows.Controls;

namespace Calvelix.Features.SplitTunneling.Views;

public partial class SplitTunnelingWebsiteView : UserControl
{
}
