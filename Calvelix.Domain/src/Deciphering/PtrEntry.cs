/*
 * Immutable pairing of a resolved address with its DNS PTR host name, stored as given.
 */
namespace Calvelix.Domain.Deciphering
{
    public class PtrEntry
    {
        public PtrEntry(string resolvedAddress, string ptrHostName)
        {
            ResolvedAddress = resolvedAddress;
            PtrHostName = ptrHostName;
        }

        public string ResolvedAddress { get; }

        public string PtrHostName { get; }
    }
}
