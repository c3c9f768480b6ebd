/*
 * Whether a navigation screen is shown as a regular screen or as a modal one.
 */
namespace Calvelix.Common.NavigationScreens.Models;

public enum NavigationScreenType
{
    Regular,
    Modal
}
