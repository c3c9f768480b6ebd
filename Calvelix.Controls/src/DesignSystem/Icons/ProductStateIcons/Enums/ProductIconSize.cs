/*
 * Size choice for product state icons, either small or large.
 */
namespace Calvelix.Controls.DesignSystem.Icons.ProductStateIcons.Enums
{
    public enum ProductIconSize
    {
        Small,
        Large
    }
}
