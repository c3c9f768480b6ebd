/*
 * One interchangeable way of determining an AntivirusCompatibilityStatus.
 */
using Calvelix.Infrastructure.Antivirus.Compatibility.Models;

namespace Calvelix.Infrastructure.Antivirus.Compatibility.Strategies;

public interface IAntivirusCompatibilityCheckerStrategy
{
    AntivirusCompatibilityStatus GetAntivirusCompatibilityStatus();
}
