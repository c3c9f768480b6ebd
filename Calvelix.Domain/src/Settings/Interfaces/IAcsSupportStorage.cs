/*
 * Stores one bool result and reads it back as a nullable bool?, so null is possible.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings.Interfaces;

public interface IAcsSupportStorage
{
    Task UpdateAcsSupportResult(bool isSupported);

    Task<bool?> GetAcsSupportResult();
}
