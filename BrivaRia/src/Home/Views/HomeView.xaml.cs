/*
 * Code-behind that loads the home screen's XAML layout.
 */
using System.Windows.Controls;

namespace BrivaRia.Home.Views
{
    public partial class HomeView : UserControl
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
