/*
 * Event carrying the whitelisted website domains; the caller's list is kept by reference, so later
 * edits show through Domains.
 */
using System.Collections.Generic;

namespace Calvelix.Domain.Settings.Events
{
    public class WhitelistedWebsitesChanged
    {
        private readonly List<string> domains;
        public WhitelistedWebsitesChanged(List<string> domains)
        {
            this.domains = domains;
        }

        public List<string> Domains => domains;
    }
}
