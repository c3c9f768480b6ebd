/*
 * Declares domain lookup for resiliency. It exposes a current HostName and a mutable HashSet cache
 * of host names. It can retrieve an AvailableDomain, optionally naming one that failed, and offers
 * cached and default lookups. Events report availability and restricted-mode changes.
 */
using Calvelix.Domain.Resiliency.Events;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Domain.Resiliency
{
    public interface IAvailableDomainProvider
    {
        event EventHandler<bool> OnDefaultDomainAvailabilityChanged;
        event EventHandler<RestrictedDomainMode> OnRestrictedDomainMethodChanged;

        string HostName { get; }

        HashSet<string> HostNameCache { get; }

        Task<AvailableDomain> RetrieveAvailableDomain(string unavailableDomain = null);

        Task<AvailableDomain> GetCachedAvailableDomain();

        AvailableDomain GetDefaultDomain();

        Task<bool> IsDefaultDomainAvailable();

        Task ClearCache();
    }
}
