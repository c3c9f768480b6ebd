/*
 * Event payload holding a list of domain strings. The list is kept by reference, so later edits
 * are visible to both sides.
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
