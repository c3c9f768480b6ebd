/*
 * Declares an asynchronous call that maps an original URL to a new one.
 */
using System.Threading.Tasks;

namespace Calvelix.Utilities.Browsing;

public interface IUrlModifier
{
    Task<string> GetNew(string originalUrl);
}
