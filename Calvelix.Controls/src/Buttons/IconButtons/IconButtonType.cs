/*
 * Style variants an icon button can take, from primary to several status-color variants.
 */
namespace Calvelix.Controls.Buttons.IconButtons
{
    public enum IconButtonType
    {
        Primary,
        Secondary,
        OnSecondary,
        Inverted,
        OnColor,
        OnAttention,
        OnError,
        OnInfo,
        OnSuccess
    }
}
