/*
 * Code-behind for the blocked-address details view, whose constructor only loads the layout
 * defined in XAML and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;

namespace TelleRen.ProtectionHistory.Views
{
    /// <summary>
    ///     Interaction logic for MaliciousAddressBlockedHistoryItemDetailsView.xaml
    /// </summary>
    public partial class MaliciousAddressBlockedHistoryItemDetailsView 
    {
        public MaliciousAddressBlockedHistoryItemDetailsView()
        {
            InitializeComponent();
        }
    }
}
