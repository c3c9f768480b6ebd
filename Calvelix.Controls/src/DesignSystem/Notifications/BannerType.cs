/*
 * Notification banner styles: info, attention or secondary.
 */
namespace Calvelix.Controls.DesignSystem.Notifications
{
    public enum BannerType
    {
        Info,
        Attention,
        Secondary
    }
}
