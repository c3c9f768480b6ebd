/*
 * In-app notification kinds: info, warning, in-app or red dot.
 */
namespace Calvelix.Controls.DesignSystem.Notifications
{
    public enum InAppNotificationType
    {
        Info,
        Warning,
        InApp,
        RedDot
    }
}
