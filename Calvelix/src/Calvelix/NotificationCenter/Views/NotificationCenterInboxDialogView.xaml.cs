/*
 * Code-behind for a dialog deriving from BaseDialog; its constructor only loads the layout
 * declared in the matching XAML.
 */
using Calvelix.Controls.DesignSystem.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.NotificationCenter.Views
{
    /// <summary>
    /// Interaction logic for NotificationCenterInboxDialogView.xaml
    /// </summary>
    public partial class NotificationCenterInboxDialogView : BaseDialog
    {
        public NotificationCenterInboxDialogView()
        {
            // Loads the compiled XAML, creating the elements declared in markup.
            InitializeComponent();
        }
    }
}
