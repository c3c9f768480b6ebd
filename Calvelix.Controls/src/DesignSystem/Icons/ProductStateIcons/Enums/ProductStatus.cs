/*
 * Status shown on a product state icon: none, success or error.
 */
namespace Calvelix.Controls.DesignSystem.Icons.ProductStateIcons.Enums
{
    public enum ProductStatus
    {
        None,
        Success,
        Error
    }
}
