/*
 * Join, leave or reject beta testing; each returns a Result that may carry failure.
 */
using FluentResults;
using System.Threading.Tasks;

namespace Calvelix.Features.PublicBetaTesting.Services;

public interface IBetaTestingManagementService
{
    Task<Result> JoinBetaTesting();
    Task<Result> LeaveBetaTesting();
    Task<Result> RejectBetaTesting();
}
