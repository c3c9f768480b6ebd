/*
 * Direction a tooltip points to, either down or up.
 */
namespace Calvelix.Controls.Tips
{
    public enum ToolTipDirection
    {
        Down,
        Up
    }
}
