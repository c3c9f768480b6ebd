/*
 * Turns a string with brace-marked segments into text where each braced segment becomes a
 * hyperlink bound to a command. A change to any of the four properties calls FormatText, which
 * clears the inlines and rebuilds them. SplitText cuts the string at braces and numbers the braced
 * segments from zero, then CreateInline maps each piece to a Hyperlink or a Run. The Nth braced
 * segment takes the Nth entry of LinkCommands, and IsClickable decides whether links are enabled
 * and underlined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Calvelix.Controls.Misc.TextControls;

public partial class HyperlinkableTextBlock : TextBlock
{
    /// <summary>
    /// The callback fires only when a different collection is assigned. Adding commands to or
    /// removing them from the same collection does not rebuild the links.
    /// </summary>
    public static readonly DependencyProperty LinkCommandsProperty = DependencyProperty.Register(
        nameof(LinkCommands),
        typeof(ICollection<ICommand>),
        typeof(HyperlinkableTextBlock),
        new FrameworkPropertyMetadata(
            null,
            (sender, args) =>
            {
                var target = (HyperlinkableTextBlock)sender;
                FormatText(target, target.HyperlinkableText);
            }
        )
    );

    public static readonly DependencyProperty HyperLinkStyleProperty = DependencyProperty.Register(
        nameof(HyperLinkStyle),
        typeof(Style),
        typeof(HyperlinkableTextBlock),
        new FrameworkPropertyMetadata(
            null,
            (sender, args) =>
                {
                    var target = (HyperlinkableTextBlock)sender;
                    FormatText(target, target.HyperlinkableText);
                }
        )
    );

    public static readonly DependencyProperty HyperlinkableTextProperty = DependencyProperty.Register(
        nameof(HyperlinkableText),
        typeof(string),
        typeof(HyperlinkableTextBlock),
        new FrameworkPropertyMetadata(null, (sender, args) => { FormatText((HyperlinkableTextBlock)sender, (string)args.NewValue); })
    );

    /// <summary>
    /// Changing the value rebuilds the inlines.
    /// </summary>
    public static readonly DependencyProperty IsClickableProperty = DependencyProperty.Register(
        nameof(IsClickable),
        typeof(bool),
        typeof(HyperlinkableTextBlock),
        new FrameworkPropertyMetadata(
            true,
            (sender, args) =>
            {
                var target = (HyperlinkableTextBlock)sender;
                FormatText(target, target.HyperlinkableText);
            }
        )
    );

    /// <summary>
    /// Braces are always stripped from the output, so the text can never show a literal brace.
    /// </summary>
    private const string OpeningHyperlinkSymbol = "{";
    private const string ClosingHyperlinkSymbol = "}";

    public ICollection<ICommand> LinkCommands
    {
        get => (ICollection<ICommand>)GetValue(LinkCommandsProperty);
        set => SetValue(LinkCommandsProperty, value);
    }

    public Style HyperLinkStyle
    {
        get => (Style)GetValue(HyperLinkStyleProperty);
        set => SetValue(HyperLinkStyleProperty, value);
    }

    public string HyperlinkableText
    {
        get => (string)GetValue(HyperlinkableTextProperty);
        set => SetValue(HyperlinkableTextProperty, value);
    }

    public bool IsClickable
    {
        get => (bool)GetValue(IsClickableProperty);
        set => SetValue(IsClickableProperty, value);
    }

    private static void FormatText(HyperlinkableTextBlock target, string text)
    {
        target.Inlines.Clear();

        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // The commands are copied to an array so index lookups stay stable during the rebuild. A
        // null collection gives every link a null command.
        var commands = target.LinkCommands?.ToArray() ?? Array.Empty<ICommand>();

        // Foreground is read once, here. Changing Foreground on its own leaves the existing
        // hyperlinks with the old brush until another property change triggers a rebuild.
        var elements = SplitText(text)
                      .Select(s => CreateInline(s, commands, target.HyperLinkStyle, target.Foreground, target.IsClickable));

        target.Inlines.AddRange(elements);
    }

    private static IEnumerable<TextSplit> SplitText(string text)
    {
        // The capture group makes Split keep each brace as a separate item, and empty items, such
        // as the one before a leading brace, are dropped. For example, "Read {terms} and
        // {privacy}." splits into "Read ", "{", "terms", "}", " and ", "{", "privacy", "}", ".".
        var splitText = GetHyperLinkRegexPattern().Split(text).Where(s => !string.IsNullOrEmpty(s)).ToArray();
        var currentHyperlinkIndex = 0;

        for (var i = 0; i < splitText.Length; i++)
        {
            var currentText = splitText[i];

            if (IsClosingOrOpening(currentText))
            {
                continue;
            }

            // In that example "terms" gets link index 0 and "privacy" gets index 1, while plain
            // text always carries 0. An unmatched brace, as in "a {b", leaves b as plain text, and
            // "{}" produces nothing and uses no index.
            var isHyperLink = IsBetweenClosingAndOpening(splitText, i);
            var currentHyperlinkCommandIndex = isHyperLink ? currentHyperlinkIndex++ : 0;

            yield return new TextSplit(currentText, isHyperLink, currentHyperlinkCommandIndex);
        }
    }

    private static bool IsClosingOrOpening(string text)
    {
        return text == OpeningHyperlinkSymbol || text == ClosingHyperlinkSymbol;
    }

    private static bool IsBetweenClosingAndOpening(IReadOnlyList<string> splits, int index)
    {
        // Only the direct neighbours count, so in "{{x}}" x is still a link and all the braces
        // vanish.
        return
            0 < index && index < splits.Count - 1 //not the first and last element
            && splits[index - 1] == OpeningHyperlinkSymbol
            && splits[index + 1] == ClosingHyperlinkSymbol;
    }

    private static Inline CreateInline(TextSplit textSplit, IReadOnlyList<ICommand> commands, Style hyperlinkStyle, Brush foregroundBrush, bool isHyperlinkClickable)
    {
        // A segment numbered past the end of the command list gets a null command instead of
        // throwing.
        var command = textSplit.HyperLinkIndex < commands.Count ? commands[textSplit.HyperLinkIndex] : null;
        return textSplit.IsHyperLink
            ? CreateHyperlinkInline(textSplit.Text, command, hyperlinkStyle, foregroundBrush, isHyperlinkClickable, textSplit.HyperLinkIndex)
            : CreateRegularTextInline(textSplit.Text);
    }

    private static Hyperlink CreateHyperlinkInline(string text, ICommand command, Style hyperlinkStyle, Brush foregroundBrush, bool isHyperlinkClickable, int index)
    {
        var hyperlink = new Hyperlink
            {
                Command = command,
                IsEnabled = isHyperlinkClickable,
            };
        // The automation id follows link order, for example command0 for the first braced segment,
        // so UI automation can locate each link.
        hyperlink.SetValue(AutomationProperties.AutomationIdProperty, $"command{index}");

        if (hyperlinkStyle != null)
        {
            hyperlink.Style = hyperlinkStyle;
        }

        // These are set after the style, so as local values they outrank any Foreground or
        // TextDecorations setter in HyperLinkStyle. Non-clickable links lose the underline.
        hyperlink.Foreground = foregroundBrush;
        hyperlink.TextDecorations = isHyperlinkClickable ? System.Windows.TextDecorations.Underline : null;
        hyperlink.Inlines.Add(text);

        return hyperlink;
    }

    private static Inline CreateRegularTextInline(string text)
    {
        return new Run(text);
    }

    [GeneratedRegex("(\\{|\\})")]
    private static partial Regex GetHyperLinkRegexPattern();

    private sealed class TextSplit
    {
        public TextSplit(string text, bool isHyperLink, int hyperLinkIndex)
        {
            Text = text;
            IsHyperLink = isHyperLink;
            HyperLinkIndex = hyperLinkIndex;
        }

        public string Text { get; }

        public bool IsHyperLink { get; }

        public int HyperLinkIndex { get; }
    }
}
