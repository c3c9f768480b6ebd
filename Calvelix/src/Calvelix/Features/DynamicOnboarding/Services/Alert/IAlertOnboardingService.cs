/*
 * Alert onboarding over an AlertOnboardingContext: submitting an email, submitting or resending a
 * verification code, and querying email status and whether the user is active. FluentResults
 * return types carry any failure inside the returned Result.
 */
using FluentResults;
using Calvelix.Domain.Features.DynamicOnboarding.Alert;
using Calvelix.Domain.Features.DynamicOnboarding.Enums;
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services.Alert;

public interface IAlertOnboardingService : IProductOnboardingService
{
    AlertOnboardingContext Context { get; }
    Task<Result<AlertEmailStatus>> GetAlertEmailStatus();
    Task<Result> ResendVerificationCode();
    Task<Result<AlertEmailDetails>> SubmitUserEmail(string email);
    Task<Result<AlertEmailDetails>> SubmitEmailVerificationCode(string code);
    Task<bool> IsCurrentUserActiveInAlert();
    Task InitializeContext();
}
