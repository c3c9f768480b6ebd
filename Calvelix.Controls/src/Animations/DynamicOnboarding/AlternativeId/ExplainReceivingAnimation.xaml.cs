/*
 * Connects the Animation element's stop event to AnimationOnStop so that finishing playback
 * signals the end.
 */
namespace Calvelix.Controls.Animations.DynamicOnboarding.AlternativeId;

public partial class ExplainReceivingAnimation
{
    public ExplainReceivingAnimation()
    {
        InitializeComponent();
        Animation.OnStop += AnimationOnStop;
    }
}
