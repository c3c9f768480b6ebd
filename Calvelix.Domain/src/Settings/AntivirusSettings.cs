/*
 * Holds a single nullable flag, so an unset value stays distinct from true and false.
 */
namespace Calvelix.Domain.Settings
{
    public class AntivirusSettings
    {
        public bool? WasAcsSupported { get; set; }
    }
}
