/*
 * Declares two async lookups that turn a DateTime into an alternative domain string or IP string.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Resiliency
{
    public interface ITimeBasedDomainProvider
    {
        Task<string> GetTimeBasedAlternativeDomain(DateTime dateTime);

        Task<string> GetTimeBasedAlternativeIp(DateTime dateTime);
    }
}
