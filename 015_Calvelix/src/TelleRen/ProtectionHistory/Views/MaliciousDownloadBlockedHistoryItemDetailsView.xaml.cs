using System.Windows;
using System.Windows.Controls;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Application.Resources.Extensions;
using Calvelix.Application.Resources.Images.Source;
using Calvelix.Application.Resources.Languages.Extensions;
using Calvelix.Common.Extensions;
using Calvelix.Common.Stores.Services;
using Calvelix.Controls.Controls;

namespace TelleRen.ProtectionHistory.Views
{
    /// <summary>
    ///     Interaction logic for MaliciousDownloadBlockedHistoryItemDetailsView.xaml
    /// </summary>
    public partial class MaliciousDownloadBlockedHistoryItemDetailsView
    {
        /// <summary>
        /// The view only loads its XAML; data comes from the bound view model for the blocked
        /// download entry.
        /// </summary>
        public MaliciousDownloadBlockedHistoryItemDetailsView()
        {
            InitializeComponent();
        }
    }
}
