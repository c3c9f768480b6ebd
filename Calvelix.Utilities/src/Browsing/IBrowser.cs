/*
 * Declares opening a link, optionally with extra string parameters passed along.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Browsing;

public interface IBrowser
{
    Task ShowLink(string url);

    Task ShowLink(string url, IEnumerable<string> additionalParameters);
}
