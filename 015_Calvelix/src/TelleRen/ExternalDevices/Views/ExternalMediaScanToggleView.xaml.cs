namespace TelleRen.ExternalDevices.Views
{
    using System.Windows.Controls;

    public partial class ExternalMediaScanToggleView : UserControl
    {
        /// <summary>
        /// No InitializeComponent call here, so the XAML content is not loaded by this constructor.
        /// </summary>
        public ExternalMediaScanToggleView()
        {
        }
    }
}
