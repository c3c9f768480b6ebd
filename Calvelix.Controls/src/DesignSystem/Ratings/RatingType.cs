/*
 * Rating styles: the default style or an attention style.
 */
namespace Calvelix.Controls.DesignSystem.Ratings
{
    public enum RatingType
    {
        Default,
        Attention
    }
}
