/*
 * Exposes a compatibility status and a boolean check of whether the antivirus is compatible.
 */
using Calvelix.Infrastructure.Antivirus.Compatibility.Models;

namespace Calvelix.Infrastructure.Antivirus.Compatibility;

public interface IAntivirusCompatibilityChecker
{
    AntivirusCompatibilityStatus AntivirusCompatibilityStatus { get; }
    bool IsAntivirusCompatible();
}
