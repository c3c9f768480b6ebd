/*
 * Asynchronous parameterless contract for reading and setting one opened flag; implementations
 * decide storage.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.AlternativeId.Contracts;

public interface IAlternativeIdProductVisitingHistoryService
{
    Task<bool> WasAlternativeIdOpened();
    Task MarkAlternativeIdAsOpened();
}
