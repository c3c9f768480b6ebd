/*
 * Contract for beta testing calls: registering, opting in and opting out each return a
 * FluentResults Result, while the info call returns a typed response inside one.
 */
using FluentResults;
using Calvelix.API.Models.PublicBetaTesting;

namespace Calvelix.API.PublicBetaTesting;

public interface IBetaTestingApiClient
{
    Task<Result> RegisterToBetaTesting();
    Task<Result> OptInBetaTesting();
    Task<Result> OptOutBetaTesting();
    Task<Result<BetaTestingInfoResponse>> GetBetaTestingInfo();
}
