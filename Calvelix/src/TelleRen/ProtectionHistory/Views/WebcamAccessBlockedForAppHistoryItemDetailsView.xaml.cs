/*
 * Code-behind for the view about webcam access blocked for an app, whose constructor only loads
 * the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;

namespace TelleRen.ProtectionHistory.Views
{
    /// <summary>
    ///     Interaction logic for WebcamAccessBlockedForAppHistoryItemDetailsView.xaml
    /// </summary>
    public partial class WebcamAccessBlockedForAppHistoryItemDetailsView
    {
        public WebcamAccessBlockedForAppHistoryItemDetailsView()
        {
            InitializeComponent();
        }
    }
}
