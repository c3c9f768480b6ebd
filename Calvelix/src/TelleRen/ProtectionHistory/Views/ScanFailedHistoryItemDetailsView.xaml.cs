/*
 * Code-behind for the failed-scan details view, whose constructor only loads the XAML layout and
 * adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;

namespace TelleRen.ProtectionHistory.Views
{
    /// <summary>
    /// Interaction logic for ScanFailedHistoryItemDetailsView.xaml
    /// </summary>
    public partial class ScanFailedHistoryItemDetailsView
    {
        public ScanFailedHistoryItemDetailsView()
        {
            InitializeComponent();
        }
    }
}
