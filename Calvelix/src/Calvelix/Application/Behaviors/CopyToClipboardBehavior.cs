/*
 * Copies an element's text to the clipboard when a mouse button is released over it, and confirms
 * this with a tooltip. OnAttached builds one ToolTip around a TextBlock that is reused: hovering
 * sets its text to Copy, releasing copies and shows Copied for a second, and leaving closes it.
 * OnToolTipOpened repositions it on every opening, and OnDetaching removes the handlers and the
 * tooltip.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using NLog;
using Calvelix.Controls.Extensions;
using Calvelix.Extensions;

namespace Calvelix.Application.Behaviors
{
    public class CopyToClipboardBehavior : Behavior<FrameworkElement>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private static readonly TimeSpan TimeToShowTooltipAfterCopied = TimeSpan.FromSeconds(1);

        private ToolTip _toolTip;
        private TextBlock _toolTipContent;

        protected override void OnAttached()
        {
            AttachTooltip();

            AssociatedObject.MouseEnter += OnMouseEnter;
            AssociatedObject.MouseLeave += OnMouseLeave;
            AssociatedObject.PreviewMouseUp += OnPreviewMouseUp;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseEnter -= OnMouseEnter;
            AssociatedObject.MouseLeave -= OnMouseLeave;
            AssociatedObject.PreviewMouseUp -= OnPreviewMouseUp;

            DetachTooltip();
        }

        /// <summary>
        /// async void because it is an event handler. If the mouse leaves during the one-second
        /// delay, OnMouseLeave has already closed the tooltip and the later close changes nothing.
        /// </summary>
        private async void OnPreviewMouseUp(object sender, RoutedEventArgs e)
        {
            CopyValueToClipboard();

            _toolTipContent.Text = Resources.Texts.Copied;
            _toolTip.IsOpen = true;

            await Task.Delay(TimeToShowTooltipAfterCopied);
            _toolTip.IsOpen = false;
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Resets the text, so hovering again after a copy shows Copy instead of Copied.
            _toolTipContent.Text = Resources.Texts.Copy;
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            _toolTip.IsOpen = false;
        }

        private void AttachTooltip()
        {
            _toolTipContent = new TextBlock
            {
                Padding = new Thickness(8),
                Style = System.Windows.Application.Current.TryFindResource<Style>("RegularSecondaryMediumText")
            };

            _toolTip = new ToolTip
            {
                Placement = PlacementMode.MousePoint,
                Content = _toolTipContent,
                Style = System.Windows.Application.Current.TryFindResource<Style>("CalvelixToolTip")
            };

            _toolTip.Opened += OnToolTipOpened;
            AssociatedObject.ToolTip = _toolTip;
            // Hovering opens the tooltip only after one second, while a release opens it at once.
            ToolTipService.SetInitialShowDelay(AssociatedObject, 1000);
        }

        private void DetachTooltip()
        {
            _toolTip.Opened -= OnToolTipOpened;
            AssociatedObject.ToolTip = null;
        }

        private void OnToolTipOpened(object sender, RoutedEventArgs e)
        {
            var toolTipPadding = _toolTipContent.Padding;
            var toolTipContentSize = _toolTipContent.GetTextSize();
            // Shifts the tooltip left by the text width plus horizontal padding and up by its own
            // height, relative to the pointer. Text 40 wide with padding 8 on each side gives a
            // horizontal offset of -56.
            _toolTip.HorizontalOffset = -(toolTipContentSize.Width + toolTipPadding.Left + toolTipPadding.Right);
            _toolTip.VerticalOffset = -_toolTip.ActualHeight;
        }

        private void CopyValueToClipboard()
        {
            try
            {
                // A failed copy is only logged, and the Copied tooltip is still shown afterwards.
                Clipboard.SetText(GetValueToCopy(), TextDataFormat.Text);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to copy to clipboard");
            }
        }

        private string GetValueToCopy()
        {
            // Gives a TextBlock's Text or the string form of a ContentControl's content; any other
            // element gives an empty string.
            if (AssociatedObject is TextBlock textBlock)
            {
                return textBlock.Text;
            }

            if (AssociatedObject is ContentControl contentControl)
            {
                return contentControl.Content?.ToString();
            }

            return string.Empty;
        }
    }
}
