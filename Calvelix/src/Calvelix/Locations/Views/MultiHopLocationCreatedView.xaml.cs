/*
 * Code-behind for a WPF user control; everything it shows and binds is declared in its XAML.
 */
using Calvelix.Locations.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Locations.Views
{
    /// <summary>
    /// Interaction logic for MultiHopLocationCreatedView.xaml
    /// </summary>
    public partial class MultiHopLocationCreatedView : UserControl
    {
        public MultiHopLocationCreatedView()
        {
            // Creates the elements declared in that XAML.
            this.InitializeComponent();
        }
    }
}
