/*
 * Attached property that, when true on a ToggleButton, swallows mouse presses while IsChecked is
 * null. Setting it true subscribes one shared static PreviewMouseDown handler, and setting it
 * false unsubscribes it. A button that is checked or unchecked still clicks normally.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Calvelix.Application.Behaviors
{
    public class IndeterminateStateLockBehavior
    {
        /// <summary>
        /// Registered under the name "IsEnabled" with ToggleButton as owner, matching the
        /// GetIsEnabled and SetIsEnabled accessors rather than the field name.
        /// </summary>
        public static readonly DependencyProperty IsIndeterminateStateLockEnabled = DependencyProperty.RegisterAttached(
            "IsEnabled",
            typeof(bool),
            typeof(ToggleButton),
            new FrameworkPropertyMetadata(false, OnBehaviorChanged));

        public static bool GetIsEnabled(ToggleButton obj)
        {
            return (bool)obj.GetValue(IsIndeterminateStateLockEnabled);
        }

        public static void SetIsEnabled(ToggleButton obj, bool value)
        {
            obj.SetValue(IsIndeterminateStateLockEnabled, value);
        }

        private static void OnBehaviorChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }

            ToggleButton toggleButton = (ToggleButton)sender;
            if ((bool)e.NewValue)
            {
                AttachBehavior(toggleButton);
            }
            else
            {
                DetachBehavior(toggleButton);
            }
        }

        private static void AttachBehavior(UIElement element)
        {
            element.PreviewMouseDown += OnPreviewMouseDown;
        }

        private static void DetachBehavior(UIElement element)
        {
            element.PreviewMouseDown -= OnPreviewMouseDown;
        }

        private static void OnPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = (ToggleButton)sender;

            // Prevent setting the indeterminate mark
            if (!toggleButton.IsChecked.HasValue)
            {
                // Marking the preview event handled keeps the press from reaching the button's own
                // click handling.
                e.Handled = true;
            }
        }
    }
}
