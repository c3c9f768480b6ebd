/*
 * How a navigation screen is exited; None, the zero value, is the default.
 */
namespace Calvelix.Common.NavigationScreens.Models;

public enum NavigationScreenExitType
{
    None,
    Close,
    Minimize
}
