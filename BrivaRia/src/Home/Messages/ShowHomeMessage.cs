/*
 * ResetWarningModalViewModel sets the flag to true only after a successful reset.
 */
namespace BrivaRia.Home.Messages;

public sealed class ShowHomeMessage(bool showSuccessAnimation = false)
{
    public bool ShowSuccessAnimation { get; private set; } = showSuccessAnimation;
}
