/*
 * Alternative ID onboarding: generating an ID, checking and submitting email verification, and
 * resending codes. IsAltIdEmailActive returns Result<bool>, so it can fail as well as answer
 * false.
 */
using FluentResults;
using Calvelix.API.Models.Alert;
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services.AlternativeId;

public interface IAlternativeIdOnboardingService : IProductOnboardingService
{
    AlternativeIdOnboardingContext Context { get; }
    Task InitializeContext();
    Task<Result> GenerateAlternativeId();
    Task<Result> CheckAltEmailVerificationStatus();
    Task<Result<AlertEmailDetailsResponse>> SubmitEmailVerificationCode(string code);
    Task<Result> ResendVerificationCode();
    Result<bool> IsAltIdEmailActive();
}
