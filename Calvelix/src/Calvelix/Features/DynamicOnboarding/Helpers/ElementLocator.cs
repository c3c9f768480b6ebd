/*
 * Finds a UI element tagged with a given MarkedElement value and returns it with its offset from a
 * parent visual. Callers can pass the parent themselves. If they don't, the parent is the element
 * marked ShellViewContent inside the application's main window, and that element is found by the
 * same search. The search walks the visual tree under the parent and takes the first matching
 * element. It returns null when the parent is missing, when nothing matches, or when the match is
 * not visible.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Calvelix.Application.Behaviors.MarkedElement;
using Calvelix.Controls.Extensions;

namespace Calvelix.Features.DynamicOnboarding.Helpers;

public static class ElementLocator
{
    private const MarkedElement ShellViewIdentifier = MarkedElement.ShellViewContent;

    public static UiElementMetadata GetElementMetadata(MarkedElement identifier)
    {
        // This is null when there is no application, no main window, or no visible content
        // element, and the next call then returns null.
        var contentGridElement = GetContentGridOfShellView();
        return GetMarkedElementDetails(identifier, contentGridElement);
    }

    public static UiElementMetadata GetElementMetadata(MarkedElement identifier, Visual parentElement)
    {
        return GetMarkedElementDetails(identifier, parentElement);
    }

    private static FrameworkElement GetContentGridOfShellView()
    {
        var shellView = System.Windows.Application.Current?.MainWindow;
        var metadata = GetMarkedElementDetails(MarkedElement.ShellViewContent, shellView);
        return metadata?.Element;
    }

    private static UiElementMetadata GetMarkedElementDetails(MarkedElement identifier, Visual parentElement)
    {
        if (parentElement == null)
        {
            return null;
        }

        var markedElement = GetMarkedElementRelativeToParent(identifier, parentElement);

        // A match that is hidden or collapsed is treated like no match, so callers never get the
        // position of an element that cannot be seen.
        if (markedElement is not { IsVisible: true })
        {
            return null;
        }

        var markedElementPosition = GetElementPosition(markedElement, parentElement);
        return new UiElementMetadata { Element = markedElement, Position = markedElementPosition };
    }

    private static FrameworkElement GetMarkedElementRelativeToParent(MarkedElement identifier, DependencyObject parentElement)
    {
        var allChildElements = new List<FrameworkElement>();
        parentElement.FindChildrenOfType(allChildElements);

        // If several elements carry the same mark, the first one in the order FindChildrenOfType
        // fills the list wins.
        return allChildElements.FirstOrDefault(q => IsElementMarked(q, identifier));
    }

    private static bool IsElementMarked(DependencyObject element, MarkedElement markedElement)
    {
        return MarkedElementBehavior.GetPosition(element) == markedElement;
    }

    private static Point GetElementPosition(Visual element, Visual parentElement)
    {
        if (parentElement == null)
        {
            return new Point(0, 0);
        }

        // Maps the element's top-left corner into the parent's coordinates, so an element drawn 40
        // pixels right of and 10 below the parent's origin gives (40, 10).
        return element.TransformToVisual(parentElement).Transform(new Point(0, 0));
    }
}
