/*
 * Holds the product name and OS name as const strings.
 */
namespace Calvelix.Domain.Product
{
    public static class ProductLabels
    {
        public const string ProductName = "Calvelix";
        public const string OsName = "Windows";
    }
}
