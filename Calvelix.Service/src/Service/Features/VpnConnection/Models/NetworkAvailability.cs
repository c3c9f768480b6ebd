/*
 * A three-state result; Unknown is zero, so it is also the default value.
 */
namespace Calvelix.Service.Features.VpnConnection.Models
{
    public enum NetworkAvailability
    {
        Unknown = 0,

        Available = 1,

        Unavailable = 2
    }
}
