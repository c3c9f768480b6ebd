namespace Calvelix.Controls.Misc.ReminderToConnect
{
    /// <summary>
    /// Interaction logic for UnprotectedSymbol.xaml
    /// </summary>
    public partial class UnprotectedSymbol
    {
        /// <summary>
        /// InitializeComponent loads the markup for the symbol, so it must run before any element
        /// is used.
        /// </summary>
        public UnprotectedSymbol()
        {
            InitializeComponent();
        }
    }
}
