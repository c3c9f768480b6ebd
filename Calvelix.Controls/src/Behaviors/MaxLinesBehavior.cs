/*
 * Caps a TextBlock's height to a number of lines through the attached MaxLines property. Each
 * change of that property sets MaxHeight to the line height times the new count. The line height
 * is the explicit LineHeight, or, when that is unset (NaN), the font size times the font family's
 * line spacing, rounded up.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Calvelix.Controls.Behaviors;

public class MaxLinesBehavior : Behavior<TextBlock>
{
    public static readonly DependencyProperty MaxLinesProperty = DependencyProperty.RegisterAttached("MaxLines",
        typeof(int),
        typeof(MaxLinesBehavior),
        new PropertyMetadata(0, OnMaxLinesPropertyChangedCallback));

    public static void SetMaxLines(DependencyObject element, int value) => element.SetValue(MaxLinesProperty, value);

    public static int GetMaxLines(DependencyObject element) => (int)element.GetValue(MaxLinesProperty);

    private static void OnMaxLinesPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // On any element that isn't a TextBlock, the value is stored but has no effect.
        if (d is not TextBlock textBlock) return;

        // For example, FontSize 14 with line spacing 1.33 gives ceil(18.62) = 19, so MaxLines 3
        // sets MaxHeight 57. Only a change of MaxLines runs this, so a later font change is not
        // recomputed, and setting 0 after another value gives MaxHeight 0.
        textBlock.MaxHeight = GetLineHeight(textBlock) * GetMaxLines(textBlock);
    }

    private static double GetLineHeight(TextBlock textBlock)
    {
        var lineHeight = textBlock.LineHeight;
        if (double.IsNaN(lineHeight))
        {
            lineHeight = Math.Ceiling(textBlock.FontSize * textBlock.FontFamily.LineSpacing);
        }

        return lineHeight;
    }
}
