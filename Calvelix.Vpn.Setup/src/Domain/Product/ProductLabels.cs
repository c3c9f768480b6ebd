/*
 * Holds two literal product strings: the OS name and the product name.
 */
namespace Calvelix.Domain.Product
{
    public static class ProductLabels
    {
        public const string OsName = "Windows";
        public const string ProductName = "Calvelix";
    }
}
