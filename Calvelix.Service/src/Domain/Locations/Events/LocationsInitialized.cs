/*
 * Empty marker event whose type alone signals that locations were initialized.
 */
namespace Calvelix.Domain.Locations.Events
{
    public class LocationsInitialized
    {
    }
}
