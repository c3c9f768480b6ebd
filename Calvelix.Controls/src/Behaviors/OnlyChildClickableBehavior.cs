/*
 * Lets a left press go through a parent element only where it lands on a designated child. Setting
 * the attached Parent property on the child creates a handler bound to that child and stores it on
 * the parent in a private attached property. The handler is then subscribed to the parent's
 * PreviewMouseLeftButtonDown. Changing or clearing Parent unsubscribes the handler stored on the
 * old parent. On each press the handler hit-tests the position against the child and marks the
 * event handled on a miss, which stops further routing to handlers that don't listen for handled
 * events.
 */
using System.Windows;
using System.Windows.Input;

namespace Calvelix.Controls.Behaviors;

public class OnlyChildClickableBehavior
{
    /// <summary>
    /// Each parent has one slot. If a second child names the same parent, its handler replaces the
    /// stored one while the first subscription stays on the event, and a later unsubscribe removes
    /// only the stored handler.
    /// </summary>
    private static readonly DependencyProperty _parentClickHandlerProperty =
        DependencyProperty.RegisterAttached(
            "_parentClickHandler",
            typeof(ParentClickHandler),
            typeof(OnlyChildClickableBehavior),
            new UIPropertyMetadata(null));

    public static readonly DependencyProperty ParentProperty =
        DependencyProperty.RegisterAttached(
            "Parent",
            typeof(UIElement),
            typeof(OnlyChildClickableBehavior),
            new UIPropertyMetadata(null, OnParentChanged));


    public static UIElement GetParent(DependencyObject dependencyObject)
    {
        return (UIElement)dependencyObject.GetValue(ParentProperty);
    }

    public static void SetParent(DependencyObject dependencyObject, UIElement value)
    {
        dependencyObject.SetValue(ParentProperty, value);
    }

    private static void OnParentChanged(
        DependencyObject childObject,
        DependencyPropertyChangedEventArgs eventArgs)
    {
        if (childObject is not UIElement child) return;

        // The old parent is released before the new one is subscribed, so moving the child to
        // another parent detaches it from the previous one first.
        if (eventArgs.OldValue is UIElement oldParent)
        {
            Unsubscribe(oldParent);
        }

        if (eventArgs.NewValue is UIElement newParent)
        {
            Subscribe(newParent, child);
        }
    }

    private static void Unsubscribe(UIElement oldParent)
    {
        var parentClickHandler = GetParentClickHandler(oldParent);

        // A parent with no stored handler has nothing to remove; the slot itself is left set after
        // unsubscribing.
        if (parentClickHandler is null) return;

        oldParent.PreviewMouseLeftButtonDown -= parentClickHandler.HandleOnPreviewMouseLeftButtonDown;
    }

    private static void Subscribe(UIElement newParent, UIElement child)
    {
        var parentClickHandler = new ParentClickHandler(child);
        SetParentClickHandler(newParent, parentClickHandler);

        newParent.PreviewMouseLeftButtonDown += parentClickHandler.HandleOnPreviewMouseLeftButtonDown;
    }

    private static ParentClickHandler GetParentClickHandler(DependencyObject dependencyObject)
    {
        return (ParentClickHandler)dependencyObject.GetValue(_parentClickHandlerProperty);
    }

    private static void SetParentClickHandler(DependencyObject dependencyObject, ParentClickHandler value)
    {
        dependencyObject.SetValue(_parentClickHandlerProperty, value);
    }

    private class ParentClickHandler
    {
        private readonly UIElement _child;

        public ParentClickHandler(UIElement child)
        {
            _child = child;
        }

        public void HandleOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var mouseLocation = e.GetPosition(_child);

            // The position is taken in the child's coordinates, so a press 10 px left of the child
            // has a negative X, hits nothing in the child and is swallowed.
            if (_child.InputHitTest(mouseLocation) is null)
            {
                e.Handled = true;
            }
        }
    }
}
