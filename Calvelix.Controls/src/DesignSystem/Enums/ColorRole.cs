/*
 * Two color roles, primary and secondary, for design-system elements.
 */
namespace Calvelix.Controls.DesignSystem.Enums
{
    public enum ColorRole
    {
        Primary,
        Secondary
    }
}
