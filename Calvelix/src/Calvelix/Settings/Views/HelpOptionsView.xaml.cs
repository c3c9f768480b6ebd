using System.Windows.Controls;

namespace Calvelix.Settings.Views
{
    /// <summary>
    /// Interaction logic for HelpOptionsView.xaml
    /// </summary>
    public partial class HelpOptionsView : UserControl
    {
        public HelpOptionsView()
        {
        }
    }
}
