/*
 * Synchronous callback contract that receives a List of domain strings.
 */
using System.Collections.Generic;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenWhitelistedWebsitesChanged
    {
        void OnWhitelistedWebsitesChanged(List<string> domains);
    }
}
