/*
 * Status reads return a Result that can fail; RefreshBetaTestingStatus returns no value.
 */
using FluentResults;
using Calvelix.Features.PublicBetaTesting.Models;
using System.Threading.Tasks;

namespace Calvelix.Features.PublicBetaTesting.Providers;

public interface IBetaTestingStatusProvider
{
    Task<Result<BetaTestingStatus>> GetBetaTestingStatus();
    Task RefreshBetaTestingStatus();
}
