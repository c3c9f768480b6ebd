/*
 * WPF user control whose code only loads the content declared in its XAML.
 */
namespace TelleRen.Restart.Views {
    using System.Windows;
    using System.Windows.Controls;

    public partial class AntivirusServiceRestartFailedView : UserControl {

        public AntivirusServiceRestartFailedView() : base() {
            
            // Builds the element tree declared in the XAML.
            InitializeComponent();
        }
    }
}
