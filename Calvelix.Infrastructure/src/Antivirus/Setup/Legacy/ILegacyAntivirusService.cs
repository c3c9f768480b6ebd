/*
 * Contract for asynchronously asking whether antivirus was in use before.
 */
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Antivirus.Setup.Legacy;

public interface ILegacyAntivirusService
{
    Task<bool> WasUsingAntivirusBefore();
}
