using System.Windows;
using System.Windows.Controls;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Application.Resources.Extensions;
using Calvelix.Application.Resources.Images.Source;
using Calvelix.Application.Resources.Languages.Extensions;
using Calvelix.Controls.Controls;

namespace TelleRen.ProtectionHistory.Views
{
    /// <summary>
    /// Interaction logic for ScanFailedHistoryItemDetailsView.xaml
    /// </summary>
    public partial class ScanFailedHistoryItemDetailsView
    {
        /// <summary>
        /// The view only loads its XAML; the failed scan details come from its bound view model.
        /// </summary>
        public ScanFailedHistoryItemDetailsView()
        {
            InitializeComponent();
        }
    }
}
