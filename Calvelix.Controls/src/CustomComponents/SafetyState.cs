/*
 * Three safety levels; RippleAnimation maps each one to its own ripple state.
 */
namespace Calvelix.Controls.CustomComponents
{
    public enum SafetyState
    {
        Neutral,
        Safe,
        Unsafe
    }
}
