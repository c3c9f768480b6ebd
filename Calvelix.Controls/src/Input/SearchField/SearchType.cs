/*
 * Search field variants: a default search or a product search.
 */
namespace Calvelix.Controls.Input.SearchField
{
    public enum SearchType
    {
        Default,
        Product
    }
}
