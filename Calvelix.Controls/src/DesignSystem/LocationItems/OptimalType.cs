/*
 * Optimal location choices: fastest, nearest, off or standard.
 */
namespace Calvelix.Controls.DesignSystem.LocationItems;

public enum OptimalType
{
    Fastest,
    Nearest,
    Off,
    Standard
}
