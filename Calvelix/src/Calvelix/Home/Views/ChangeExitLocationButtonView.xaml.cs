using System.Windows.Controls;

namespace Calvelix.Home.Views;
public partial class ChangeExitLocationButtonView : UserControl
{
}
