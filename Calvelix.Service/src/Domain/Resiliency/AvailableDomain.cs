/*
 * Describes a candidate domain: its URL, whether it is available or a proxy, and which domain it
 * replaces.
 */
namespace Calvelix.Domain.Resiliency
{
    public class AvailableDomain
    {
        public string Url { get; set; }

        public bool HasUrl => !string.IsNullOrWhiteSpace(Url);

        public bool IsAvailable { get; set; }

        public bool IsProxy { get; set; }

        public string OriginalDomain { get; set; }
    }
}
