/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Locations.Views
{
    /// <summary>
    /// Interaction logic for OptimalLocationsView.xaml
    /// </summary>
    public partial class OptimalLocationsView : UserControl
    {
        public OptimalLocationsView()
        {
            this.InitializeComponent();
        }
    }
}
