/*
 * Carries a list of domain strings, kept as the same list instance passed in.
 */
using System.Collections.Generic;

namespace Calvelix.Domain.Settings.Events;

public class SplitTunneledWebsitesChanged
{
    public SplitTunneledWebsitesChanged(List<string> domains)
    {
        Domains = domains;
    }
    
    public List<string> Domains { get; }
}
