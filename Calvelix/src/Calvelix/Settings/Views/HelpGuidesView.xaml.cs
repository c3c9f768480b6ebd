using System.Windows;
using System.Windows.Controls;
using Calvelix.Settings.ViewModels;

namespace Calvelix.Settings.Views
{
    /// <summary>
    /// Interaction logic for HelpGuidesView.xaml
    /// </summary>
    public partial class HelpGuidesView : UserControl
    {
        public HelpGuidesView()
        {
        }
    }
}
