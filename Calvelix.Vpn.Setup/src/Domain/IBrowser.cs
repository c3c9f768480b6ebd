/*
 * Contract for opening a link with extra parameters and, optionally, the email and auth hash.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Domain
{
    public interface IBrowser
    {
        Task ShowLink(string url, List<string> additionalParameters, bool isEmailNeeded, bool isAuthHashNeeded);
    }
}
