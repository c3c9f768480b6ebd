/*
 * Asynchronous contract to persist one AlternativeIdData object and read it back.
 */
namespace Calvelix.Domain.AlternativeId.Storage
{
    public interface IAlternativeIdStorage
    {
        Task Save(AlternativeIdData data);

        Task<AlternativeIdData> GetAlternativeIdData();
    }
}
