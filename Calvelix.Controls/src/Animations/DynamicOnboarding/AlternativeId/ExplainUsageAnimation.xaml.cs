/*
 * Connects the Animation element's stop event to AnimationOnStop so that finishing playback
 * signals the end.
 */
namespace Calvelix.Controls.Animations.DynamicOnboarding.AlternativeId;

public partial class ExplainUsageAnimation
{
    public ExplainUsageAnimation()
    {
        InitializeComponent();
        Animation.OnStop += AnimationOnStop;
    }
}
