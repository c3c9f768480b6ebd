/*
 * Tests a realtime-protection status for the On value; every other value gives false.
 */
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;

namespace Calvelix.AntivirusLibrary.Extensions
{
    public static class RealtimeProtectionStatusExtensions
    {
        public static bool IsOn(this RealtimeProtectionStatus status)
        {
            return status == RealtimeProtectionStatus.On;
        }
    }
}
