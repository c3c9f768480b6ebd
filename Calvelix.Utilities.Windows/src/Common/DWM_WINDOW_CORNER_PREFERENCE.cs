/*
 * Mirrors the Desktop Window Manager corner choices: default, no rounding, round, or small round.
 */
namespace Calvelix.Utilities.Windows.Common;

public enum DWM_WINDOW_CORNER_PREFERENCE
{
    DWMWCP_DEFAULT = 0,
    DWMWCP_DONOTROUND = 1,
    DWMWCP_ROUND = 2,
    DWMWCP_ROUNDSMALL = 3,
}
