/*
 * Supplies fixed path exclusions, kept apart for manual scans and on-access scanning.
 */
namespace Calvelix.AntivirusLibrary.Exclusions
{
    public interface IHardcodedExclusions
    {
        string[] ScanExclusions { get; }
        string[] OnAccessExclusions { get; }
    }
}
