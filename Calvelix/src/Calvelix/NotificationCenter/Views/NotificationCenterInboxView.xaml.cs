/*
 * Code-behind for a plain UserControl whose constructor only loads its XAML-declared layout.
 */
using System.Windows;
using System.Windows.Controls;


namespace Calvelix.NotificationCenter.Views
{
    public partial class NotificationCenterInboxView : UserControl
    {

        public NotificationCenterInboxView()
        {
            InitializeComponent();
        }
    }
}
