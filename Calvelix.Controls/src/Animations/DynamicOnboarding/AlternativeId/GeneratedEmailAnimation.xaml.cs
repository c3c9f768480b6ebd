/*
 * Connects the Animation element's stop to AnimationOnStop, and plays the Animation element when
 * the delayed start fires.
 */
namespace Calvelix.Controls.Animations.DynamicOnboarding.AlternativeId;

public partial class GeneratedEmailAnimation
{
    public GeneratedEmailAnimation()
    {
        InitializeComponent();
        Animation.OnStop += AnimationOnStop;
    }

    public override void StartAnimation()
    {
        Animation.PlayAnimation();
    }
}
