/*
 * Async contract for restricted-mode settings: an available domain, a list of alternative IPs and
 * an enabled flag.
 */
using Calvelix.Domain.Resiliency;

namespace Calvelix.Domain.Settings.Interfaces;

public interface IRestrictedModeSettings
{
    Task<AvailableDomain> GetAvailableDomain();
    Task SetAvailableDomain(AvailableDomain availableDomain);
    /// <summary>
    /// IPs are plain strings; this contract does no parsing of them.
    /// </summary>
    Task<List<string>> GetAlternativeIps();
    Task SaveAlternativeIpAddresses(List<string> alternativeIps);
    Task<bool> GetIsRestrictionModeCheckEnabled();
    Task SaveNoBordersModeEnabled(bool isEnabled);
}
