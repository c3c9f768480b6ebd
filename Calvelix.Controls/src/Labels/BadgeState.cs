/*
 * Badge looks: default, attention, success or discount.
 */
namespace Calvelix.Controls.Labels;

public enum BadgeState
{
    Default,
    Attention,
    Success,
    Discount
}
