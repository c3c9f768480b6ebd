/*
 * Builds the state objects for a RippleAnimation from its seven named Lottie elements. One
 * RippleAnimationHandler is created over a list of all seven elements and is shared by the Safe,
 * Unsafe and Neutral states, so playing any state's animation hides every other one. The states
 * receive their own wrapper objects around the same elements, separate from the ones in the
 * handler's list; the handler uses its list only to hide elements. Safe and Unsafe each get in,
 * mid and out animations, and Neutral gets only a mid animation.
 */
using Calvelix.Controls.Animations.Ripples.States;
using Calvelix.Controls.CustomComponents;

namespace Calvelix.Controls.Animations.Ripples
{
    public class RippleAnimationFactory
    {
        public static Dictionary<SafetyState, IRippleAnimationState> CreateStateMapping(RippleAnimation rippleAnimationControl)
        {
            var handler = new RippleAnimationHandler(CreateAnimations(rippleAnimationControl));
            return new Dictionary<SafetyState, IRippleAnimationState>
            {
                {
                    SafetyState.Safe,
                    new SafeState(
                        handler,
                        new LottieAnimationWrapper(rippleAnimationControl.SafeAnimationIn),
                        new LottieAnimationWrapper(rippleAnimationControl.SafeAnimationMid),
                        new LottieAnimationWrapper(rippleAnimationControl.SafeAnimationOut)
                    )
                },
                {
                    SafetyState.Unsafe,
                    new UnsafeState(
                        handler,
                        new LottieAnimationWrapper(rippleAnimationControl.UnsafeAnimationIn),
                        new LottieAnimationWrapper(rippleAnimationControl.UnsafeAnimationMid),
                        new LottieAnimationWrapper(rippleAnimationControl.UnsafeAnimationOut)
                    )
                },
                {
                    SafetyState.Neutral, new NeutralState(
                        handler,
                        new LottieAnimationWrapper(rippleAnimationControl.NeutralAnimationMid)
                    )
                }
            };
        }

        /// <summary>
        /// This list decides what HideAllAnimations hides, so any element a state plays must also
        /// appear here or it stays visible when another animation starts.
        /// </summary>
        private static List<ILottieAnimation> CreateAnimations(RippleAnimation control)
        {
            return new()
            {
                new LottieAnimationWrapper(control.SafeAnimationIn),
                new LottieAnimationWrapper(control.SafeAnimationMid),
                new LottieAnimationWrapper(control.SafeAnimationOut),

                new LottieAnimationWrapper(control.UnsafeAnimationIn),
                new LottieAnimationWrapper(control.UnsafeAnimationMid),
                new LottieAnimationWrapper(control.UnsafeAnimationOut),

                new LottieAnimationWrapper(control.NeutralAnimationMid)
            };
        }
    }
}
