using System.Windows.Controls;

namespace Calvelix.Controls.Misc.ReminderToConnect
{
    /// <summary>
    /// Interaction logic for UnprotectedSymbol2.xaml
    /// </summary>
    public partial class UnprotectedSymbol2
    {
        /// <summary>
        /// InitializeComponent loads this variant's markup and must run before any element is used.
        /// </summary>
        public UnprotectedSymbol2()
        {
            InitializeComponent();
        }
    }
}
