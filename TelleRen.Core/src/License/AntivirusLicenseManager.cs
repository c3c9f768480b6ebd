using System.Threading.Tasks;
using TelleRen.Core.Contracts.License;
using TelleRen.Core.EndPointProtection.Clients;
using Calvelix.Utilities.Timing;

namespace TelleRen.Core.License;

public class AntivirusLicenseManager : IAntivirusLicenseManager
{
    private readonly ILicenseClient _licenseClient;
    private readonly ITimeProvider _timeProvider;

    public AntivirusLicenseManager(ILicenseClient licenseClient, ITimeProvider timeProvider)
    {
        _licenseClient = licenseClient;
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// True when the engine's licence ends within the given number of days, or has ended already.
    /// </summary>
    public async Task<bool> IsExpiring(int inDays)
    {
        var expirationDate = await _licenseClient.GetLicenseExpirationDate();
        return expirationDate <= _timeProvider.NowUtc().AddDays(inDays);
    }

    public Task UpdateLicense(string licensePath)
    {
        return _licenseClient.UpdateLicense(licensePath);
    }
}
