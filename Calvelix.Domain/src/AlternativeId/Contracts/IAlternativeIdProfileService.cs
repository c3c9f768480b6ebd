/*
 * Asynchronous contract for alternative-ID profiles. Only FetchProfiles and GenerateAlternativeId
 * wrap their output in a FluentResults Result, so callers must check success before reading Value.
 */
using FluentResults;
using Calvelix.Domain.AlternativeId.Models;

namespace Calvelix.Domain.AlternativeId.Contracts;

public interface IAlternativeIdProfileService
{
    Task RefreshProfiles();

    Task<AlternativeIdProfile> GetProfileFromDb();

    Task ClearProfiles();

    Task<Result<IEnumerable<AlternativeIdProfile>>> FetchProfiles();

    Task<Result<AlternativeIdProfile>> GenerateAlternativeId(string userEmail);
}
