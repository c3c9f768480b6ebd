/*
 * Mirrors the Desktop Window Manager attribute id used to set a window's corner preference.
 */
namespace Calvelix.Utilities.Windows.Common;

public enum DWMWINDOWATTRIBUTE
{
    DWMWA_WINDOW_CORNER_PREFERENCE = 33
}
