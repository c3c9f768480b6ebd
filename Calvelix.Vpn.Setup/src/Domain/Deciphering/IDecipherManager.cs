/*
 * Declares an async base-address lookup, a PTR entry getter and a reverse DNS completion event.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Deciphering
{
    public interface IDecipherManager
    {
        event EventHandler<DecipherResult> ReverseDnsLookupFinished;

        Task<string> DecipherBaseAddress();
        string GetPtrEntry();
    }
}
