/*
 * Message carrying whether the exclusions should be shown, true by default.
 */
namespace TelleRen.Exclusions.Messages;

public sealed class ShowExclusionsMessage
{
    public ShowExclusionsMessage(bool shouldShow = true)
    {
        ShouldShow = shouldShow;
    }

    public bool ShouldShow { get; }
}
