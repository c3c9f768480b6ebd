/*
 * Extension methods that build a new WPF animation of a chosen type from loosely typed from/to
 * values, optionally with an easing function. Further methods attach a one-shot completion
 * callback and start the animation on an element. The animation being extended is never read and
 * only anchors the fluent call. A typical chain is: create the animation, call
 * SetOnAnimationComplete, then call Animate or AnimateIf.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Animation;

namespace Calvelix.Application.Util
{
    public static class AnimationsHelper
    {
        public static AnimationTimeline CreateNewAnimationWithEasing<TAnimation, TEasing>(this AnimationTimeline a, object from, object to, EasingMode easingMode) 
            where TAnimation : AnimationTimeline where TEasing : EasingFunctionBase, new()
        {
            var newAnimation = a.CreateNewAnimationWithoutEasing<TAnimation>(from, to);
            // Looked up by name through reflection, so TAnimation must have an EasingFunction
            // property; without one, easingProperty is null and SetValue throws.
            var easingProperty = typeof(TAnimation).GetProperty("EasingFunction");
            easingProperty.SetValue(newAnimation, new TEasing { EasingMode = easingMode}, null);
            return newAnimation;
        }

        /// <summary>
        /// From and To pass through invariant-culture text and then the invariant-culture converter
        /// for the animation's target type, so both must round-trip as text (a double 0.5 becomes
        /// "0.5"). A null from or to throws.
        /// </summary>
        public static AnimationTimeline CreateNewAnimationWithoutEasing<TAnimation>(this AnimationTimeline a, object from, object to) 
            where TAnimation : AnimationTimeline
        {
            Type animationType = typeof(TAnimation);
            var newInstance = Activator.CreateInstance(animationType);
            var newAnimation = (AnimationTimeline)newInstance;
            // Uses the converter for the type the animation drives, for example double for a
            // DoubleAnimation.
            TypeConverter converter = TypeDescriptor.GetConverter(newAnimation.TargetPropertyType);
            animationType.GetProperty("From").SetValue(newInstance, converter.ConvertFromInvariantString(Convert.ToString(from, CultureInfo.InvariantCulture)), null);
            animationType.GetProperty("To").SetValue(newInstance, converter.ConvertFromInvariantString(Convert.ToString(to, CultureInfo.InvariantCulture)), null);
            return newAnimation;
        }

        public static AnimationTimeline SetOnAnimationComplete(this AnimationTimeline animation, Action callbackAction)
        {
            // The handler removes itself after its first run, so the callback fires at most once
            // per attachment.
            animation.Completed += OnComplete;
        
            return animation;

            void OnComplete(object sender, EventArgs args)
            {
                callbackAction.Invoke();
                animation.Completed -= OnComplete;
            }
        }

        public static AnimationTimeline Animate(this AnimationTimeline animation, FrameworkElement elementToAnimate, DependencyProperty dependencyProperty, double durationInsMs)
        {
            // The duration is written onto the animation passed in, so reusing the same instance
            // keeps the most recent duration.
            animation.Duration = new Duration(TimeSpan.FromMilliseconds(durationInsMs));
            elementToAnimate.BeginAnimation(dependencyProperty, animation);
            return animation;
        }

        public static AnimationTimeline AnimateIf(this AnimationTimeline animation, FrameworkElement elementToAnimate, DependencyProperty dependencyProperty, Predicate<FrameworkElement> condition, double durationInsMs)
        {
            // When the condition is false, nothing starts and the animation is returned as is, so
            // the chain can continue.
            if (condition.Invoke(elementToAnimate))
            {
                return animation.Animate(elementToAnimate, dependencyProperty, durationInsMs);
            }

            return animation;
        }
    }
}
