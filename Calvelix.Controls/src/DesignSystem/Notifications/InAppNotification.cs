using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Notifications
{
    /// <summary>
    /// A notification shown inside a screen; its Type picks the variant. CustomDividerStackPanel
    /// puts no divider next to it.
    /// </summary>
    public class InAppNotification : ContentControl
    {
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(
            nameof(Type), typeof(InAppNotificationType), typeof(InAppNotification));

        public InAppNotificationType Type
        {
            get => (InAppNotificationType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }
    }
}
