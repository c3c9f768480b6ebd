using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Deciphering;
using Calvelix.Domain.Resiliency.Options;

namespace Calvelix.Restrictions.Service.Decipher;

/// <summary>
/// Looks up the PTR host name of each configured address; an address without one is left out.
/// </summary>
public class PtrDomainProvider : IPtrDomainProvider
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly RestrictedModeOptions _options;

    public PtrDomainProvider(RestrictedModeOptions options)
    {
        _options = options;
    }

    public event EventHandler<DecipherResult>? ReverseDnsLookupFinished;

    /// <summary>
    /// Addresses are looked up one after another, so the total time is the sum of all lookups. For
    /// each address that resolves, the event is raised before the entry is added.
    /// </summary>
    public async Task<List<PtrEntry>> GetAllPtrDomains()
    {
        var entries = new List<PtrEntry>();
        foreach (var address in _options.PtrAddresses)
        {
            try
            {
                var hostEntry = await Dns.GetHostEntryAsync(IPAddress.Parse(address));
                ReverseDnsLookupFinished?.Invoke(this, new DecipherResult(address, hostEntry.HostName));
                entries.Add(new PtrEntry(address, hostEntry.HostName));
            }
            catch (Exception e)
            {
                // A malformed address throws from IPAddress.Parse and lands here too, so it is
                // skipped like a failed lookup. A handler of the event that throws also ends up
                // here, and that entry is not added.
                _logger.Info(e, "Reverse lookup failed.");
            }
        }

        return entries;
    }
}
