/*
 * Toast with no members beyond GenericToastNotification; its content comes from
 * InitializeComponent.
 */
namespace Calvelix.Controls.ToastNotifications
{
	public partial class FeedbackToastNotification : GenericToastNotification
	{
		public FeedbackToastNotification()
		{
			InitializeComponent();
		}
	}
}
