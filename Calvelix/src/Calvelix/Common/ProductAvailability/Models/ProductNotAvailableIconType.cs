/*
 * Icon choices for a product-unavailable view: Stop or WindowsApp.
 */
namespace Calvelix.Common.ProductAvailability.Models
{
    public enum ProductNotAvailableIconType
    {
        Stop,
        WindowsApp,
    }
}
