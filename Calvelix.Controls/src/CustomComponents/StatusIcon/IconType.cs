/*
 * Icon shapes a status icon can show: shield, bug or person.
 */
namespace Calvelix.Controls.CustomComponents.StatusIcon
{
    public enum IconType
    {
        Shield,
        Bug,
        Person
    }
}
