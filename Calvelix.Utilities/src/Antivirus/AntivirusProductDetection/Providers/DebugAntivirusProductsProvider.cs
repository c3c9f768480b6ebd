/*
 * Serves fixed fake antivirus product lists through the provider interface: the first two calls to
 * GetAntivirusProducts each return two test entries and later calls return an empty list, while
 * GetLeftoverAntivirusProducts always returns the same two leftover entries.
 */
namespace Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;

using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;

public class DebugAntivirusProductsProvider : IAntivirusProductsProvider
{
    private int _timesRequested = 0;

    public ICollection<AntivirusProduct> GetAntivirusProducts()
    {
        // The counter is 2 after two calls, so the third call is the first to take this branch.
        if (_timesRequested > 1)
        {
            return new List<AntivirusProduct>();
        }

        _timesRequested++;

        return new List<AntivirusProduct> {
            new AntivirusProduct("Test 1", "C:\\Program Files (x86)\\Calvelix\\Calvelix.ElevatedRights.exe"),
            new AntivirusProduct("Test 2", "C:\\Program Files (x86)\\Calvelix\\Calvelix.ElevatedRights.exe")
        };
    }

    public ICollection<AntivirusProduct> GetLeftoverAntivirusProducts()
    {
        return new List<AntivirusProduct> {
            new AntivirusProduct("Test Leftover 1", "C:\\Program Files (x86)\\Calvelix\\Calvelix.ElevatedRights.exe"),
            new AntivirusProduct("Test Leftover 2", "C:\\Program Files (x86)\\Calvelix\\Calvelix.ElevatedRights.exe")
        };
    }
}
