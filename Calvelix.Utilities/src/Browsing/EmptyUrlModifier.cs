/*
 * URL modifier that returns the original URL unchanged, already completed.
 */
using System.Threading.Tasks;

namespace Calvelix.Utilities.Browsing
{
    public class EmptyUrlModifier : IUrlModifier
    {
        public Task<string> GetNew(string originalUrl)
        {
            return Task.FromResult(originalUrl);
        }
    }
}
