/*
 * Code-behind for a WPF user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace TelleRen.Support.Views
{
    public partial class SupportedAntivirusVersionsView : UserControl
    {
        public SupportedAntivirusVersionsView()
        {
            InitializeComponent();
        }
    }
}
