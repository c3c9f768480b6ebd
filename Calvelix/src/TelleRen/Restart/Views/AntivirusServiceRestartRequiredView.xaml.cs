/*
 * WPF user control whose content comes only from its XAML.
 */
namespace TelleRen.Restart.Views {
    using System.Windows;
    using System.Windows.Controls;

    public partial class AntivirusServiceRestartRequiredView : UserControl {
        public AntivirusServiceRestartRequiredView() : base() {
            // Named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
