using System;
using System.Threading.Tasks;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Options;

namespace Calvelix.Restrictions.Service.Decipher;

/// <summary>
/// Picks the configured alternative domain or address by the UTC day of the given time, so every
/// caller with the same list gets the same value on the same day. Null when none is configured.
/// </summary>
public class TimeBasedDomainProvider : ITimeBasedDomainProvider
{
    private readonly RestrictedModeOptions _options;

    public TimeBasedDomainProvider(RestrictedModeOptions options)
    {
        _options = options;
    }

    public Task<string> GetTimeBasedAlternativeDomain(DateTime dateTime) => Task.FromResult(PickByDay(_options.TimeBasedDomains, dateTime));

    public Task<string> GetTimeBasedAlternativeIp(DateTime dateTime) => Task.FromResult(PickByDay(_options.TimeBasedIps, dateTime));

    private static string PickByDay(string[] values, DateTime dateTime)
    {
        if (values == null || values.Length == 0)
        {
            return null;
        }

        var day = (int)(dateTime.ToUniversalTime().Date - DateTime.UnixEpoch).TotalDays;
        return values[day % values.Length];
    }
}
