using System.Windows;
using System.Windows.Controls.Primitives;

namespace Calvelix.TrayPopUp.Extensions
{
    public static class PopupExtension
    {
        /// <summary>
        /// The offset is subtracted from both the work-area width and height, so the popup's corner
        /// sits that many units inside the bottom-right corner. For example, with a 1920x1040 work
        /// area and an offset of 20, the point is (1900, 1020).
        /// </summary>
        public static void PositionPopupToBottomRight(this Popup popup, int offset)
        {
            popup.Placement = PlacementMode.AbsolutePoint;
            var workingArea = SystemParameters.WorkArea;

            popup.HorizontalOffset = workingArea.Width - offset;
            popup.VerticalOffset = workingArea.Height - offset;
        }

        public static void PositionPopupToMouseCursor(this Popup popup)
        {
            // The offsets are reset to zero so a previous bottom-right placement doesn't shift the
            // popup away from the cursor.
            popup.Placement = PlacementMode.MousePoint;
            popup.HorizontalOffset = 0;
            popup.VerticalOffset = 0;
        }
    }
}
