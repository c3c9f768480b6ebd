/*
 * List item content order: the default, or title and description swapped.
 */
namespace Calvelix.Controls.DesignSystem.ListItems.Enums
{
    public enum ContentOrder
    {
        Default,
        InvertedTitleAndDescription
    }
}
