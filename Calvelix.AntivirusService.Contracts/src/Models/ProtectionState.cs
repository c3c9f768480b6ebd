/*
 * Overall protection verdict, with Neutral as the zero default.
 */
namespace Calvelix.AntivirusService.Contracts.Models
{
    public enum ProtectionState
    {
        Neutral = 0,
        Safe,
        Unsafe
    }
}
