/*
 * Treats a finished first scan in the stored user settings as proof that the antivirus was used
 * before.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Settings;

// ReSharper disable once CheckNamespace
namespace Calvelix.Infrastructure.Antivirus.Setup.Legacy;

public class LegacyAntivirusService : ILegacyAntivirusService
{
    private readonly IUserSettingsStorage _storage;

    public LegacyAntivirusService(IUserSettingsStorage storage)
    {
        _storage = storage;
    }

    public async Task<bool> WasUsingAntivirusBefore()
    {
        return (await _storage.GetUserSettings()).IsFirstScanDone;
    }
}
