using System.Windows;
using Calvelix.Common.Notifications.CustomNotifications.Views;
using Calvelix.Domain.Antivirus;

namespace TelleRen.Scheduler.Notifications
{
    public partial class DelayScheduledScanNotificationView : CustomNotificationBase
    {
        public DelayScheduledScanNotificationView()
        {
            // Loads the XAML markup, whose root element must stay CustomNotificationBase.
            InitializeComponent();
        }

        /// <summary>
        /// Each option button carries its DelayOption value in Tag: DelayScheduledScan takes a
        /// parameter, which the naming conventions cannot pass.
        /// </summary>
        private async void OnDelayClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is DelayScheduledScanNotificationViewModel viewModel)
            {
                await viewModel.DelayScheduledScan((DelayOption)((FrameworkElement)sender).Tag);
            }
        }
    }
}
