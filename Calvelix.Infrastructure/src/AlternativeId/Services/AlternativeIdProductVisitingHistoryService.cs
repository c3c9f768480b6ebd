/*
 * Answers and records whether the alternative ID has been opened, passing each call straight to
 * the injected repository with no caching or logic of its own.
 */
using System.Threading.Tasks;
using Calvelix.Domain.AlternativeId.Contracts;
using Calvelix.Infrastructure.AlternativeId.Storage;

namespace Calvelix.Infrastructure.AlternativeId.Services
{
    public class AlternativeIdProductVisitingHistoryService : IAlternativeIdProductVisitingHistoryService
    {
        private readonly IAlternativeIdRepository _alternativeIdRepository;

        public AlternativeIdProductVisitingHistoryService(IAlternativeIdRepository alternativeIdRepository)
        {
            _alternativeIdRepository = alternativeIdRepository;
        }

        /// <summary>
        /// Returns the repository's answer unchanged; any exception from the repository reaches the
        /// caller.
        /// </summary>
        public async Task<bool> WasAlternativeIdOpened()
        {
            return await _alternativeIdRepository.GetWasAlternativeIdOpened();
        }

        /// <summary>
        /// Whether repeated calls are harmless is up to the repository.
        /// </summary>
        public async Task MarkAlternativeIdAsOpened()
        {
            await _alternativeIdRepository.MarkAlternativeIdAsOpened();
        }
    }
}
