using System.Windows.Controls;

namespace Calvelix.Settings.Views
{
    public partial class AppAppearanceView : UserControl
    {
    }
}
