/*
 * Drives the alternative email onboarding steps against the profile service, the alert API and the
 * current user. InitializeContext and GenerateAlternativeId fill the shared Context from a profile
 * email, and later steps read it; ResendVerificationCode sends its id. InitializeContext resets
 * CompletionStatus. It becomes Completed when a code submission succeeds, when a profile check
 * finds a verified email, or when the context's email is already active. Most failures are logged
 * or returned as Result values with empty messages rather than thrown.
 */
using FluentResults;
using NLog;
using Calvelix.API.Alert;
using Calvelix.API.Models.Alert;
using Calvelix.Domain.AlternativeId.Contracts;
using Calvelix.Domain.AlternativeId.Models;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Errors;
using Calvelix.Features.DynamicOnboarding.Extensions;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.Services.AlternativeId;

public class AlternativeIdOnboardingService : IAlternativeIdOnboardingService, IProductOnboardingService
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IAlternativeIdProfileService _alternativeIdProfileService;
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    private readonly IAlertApiClient _alertApiClient;
    private readonly IUserManager _userManager;

    public AlternativeIdOnboardingService(
        IAlternativeIdProfileService alternativeIdProfileService,
        IFeatureAvailabilityProvider featureAvailabilityProvider,
        IAlertApiClient alertApiClient,
        IUserManager userManager
    )
    {
        _alternativeIdProfileService = alternativeIdProfileService;
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _alertApiClient = alertApiClient;
        _userManager = userManager;
    }

    /// <summary>
    /// Stays null until InitializeContext or GenerateAlternativeId finds an email, and
    /// InitializeContext sets it back to null when it finds none or fails.
    /// </summary>
    public AlternativeIdOnboardingContext? Context { get; private set; }

    public ProductOnboardingCompletionStatus CompletionStatus { get; private set; }

    public async Task<OnboardingProductDetails> GetProductDetails()
    {
        // Availability comes from the feature flag. Onboarded means an active alternative email
        // exists, and a failure during that check counts as not onboarded.
        var isAltIdAvailable = await _featureAvailabilityProvider.IsFeatureAvailable(
            AvailableFeature.AlternativeId
        );
        var hasAtleastOneActiveEmail = await DoesActiveAltEmailExist();

        return new OnboardingProductDetails
        {
            IsAvailable = isAltIdAvailable,
            IsAlreadyOnboarded = hasAtleastOneActiveEmail,
            ProductName = "Alternative ID"
        };
    }

    public async Task InitializeContext()
    {
        // Reset first, so a repeated run starts from NotCompleted even if an earlier run
        // completed.
        CompletionStatus = ProductOnboardingCompletionStatus.NotCompleted;

        var result = await GetAltEmail();

        // On failure Context becomes null, which later makes GenerateAlternativeId create a new
        // address instead of reusing one.
        result
            .OnFailure(() => Context = null)
            .OnSuccess(a =>
            {
                Context = new AlternativeIdOnboardingContext
                {
                    AltEmail = a.ProxyEmail,
                    AltEmailId = a.Id,
                    IsAltEmailActive = a.IsActive,
                    LinkedEmail = a.EmailAddress
                };
            });
    }

    public async Task<Result> GenerateAlternativeId()
    {
        // An existing context means an address already exists, so nothing is generated and the
        // status just mirrors whether that email is active.
        if (Context is not null)
        {
            SetCompletionStatus(Context.IsAltEmailActive);
            return Result.Ok();
        }

        var userEmail = await GetCurrentUserEmail();
        if (userEmail is null)
        {
            return Result.Fail(string.Empty); // do not show any error messages. Because we won't be able to help in such case
        }

        var alternativeIdProfileResult = await _alternativeIdProfileService.GenerateAlternativeId(
            userEmail
        );

        // Only the first email of the generated profile is used. A failed generation is logged and
        // its errors are returned unchanged.
        var emailsResult = alternativeIdProfileResult
            .Map(a => a.Emails.First())
            .OnFailure(a => _logger.Error(a));

        await emailsResult.OnSuccessAsync(async a =>
        {
            // Profiles are refreshed after generation, but Context is built from the generated
            // email itself rather than from the refreshed profile.
            await _alternativeIdProfileService.RefreshProfiles();

            Context = new AlternativeIdOnboardingContext
            {
                AltEmail = a.ProxyEmail,
                AltEmailId = a.Id,
                IsAltEmailActive = a.IsActive,
                LinkedEmail = a.EmailAddress
            };

            SetCompletionStatus(a.IsActive);
        });

        return emailsResult.ToResult();
    }

    public async Task<Result> CheckAltEmailVerificationStatus()
    {
        var userEmail = await GetCurrentUserEmail();

        var profilesResult = await _alternativeIdProfileService.FetchProfiles();

        // Emails from all profiles are flattened into one sequence. The check succeeds only when
        // one of them is active and its EmailAddress equals the current user's email. A missing
        // user or no match gives an empty-message failure and leaves CompletionStatus unchanged.
        var verificationStatusResult = profilesResult
            .Map(a => a.SelectMany(q => q.Emails))
            .Bind(a => CheckAltEmailVerificationStatus(a, userEmail));

        await verificationStatusResult.OnSuccessAsync(async () =>
        {
            CompletionStatus = ProductOnboardingCompletionStatus.Completed;

            await _alternativeIdProfileService.RefreshProfiles();
        });

        return verificationStatusResult;
    }

    public async Task<Result<AlertEmailDetailsResponse>> SubmitEmailVerificationCode(string code)
    {
        var result = await _alertApiClient.SubmitConfirmationCodeAsync(code);

        // Success marks completion, and any failure resets the status to NotCompleted. Each error
        // is then mapped: HTTP errors go through MapToVerificationErrorType, and everything else
        // becomes Unknown.
        return result
            .OnSuccess(_ => CompletionStatus = ProductOnboardingCompletionStatus.Completed)
            .OnFailure(_ => CompletionStatus = ProductOnboardingCompletionStatus.NotCompleted)
            .MapErrors(a =>
            {
                if (a is not Calvelix.API.Errors.HttpError httpError)
                {
                    return new EmailVerificationCodeError(
                        EmailVerificationCodeErrorType.Unknown
                    );
                }

                return new EmailVerificationCodeError(httpError.MapToVerificationErrorType());
            });
    }

    public async Task<Result> ResendVerificationCode()
    {
        // Reading Value throws when the response failed, so API failures also end up in the
        // handler below. There they are logged and turned into an Error carrying the exception
        // message.
        var result = await Result.Try(
            async Task<AlertEmailDetailsResponse> () =>
            {
                var response = await _alertApiClient.ResendVerificationCode(
                    Context?.AltEmailId.ToString()
                );

                return response.Value;
            },
            (ex) =>
            {
                _logger.Error(ex, "Failed to resend verification code.");
                return new Error(ex.Message);
            }
        );

        return result.ToResult();
    }

    public Result<bool> IsAltIdEmailActive()
    {
        // Implicitly converted to a successful Result<bool>, so a missing context reads as false
        // rather than as a failure.
        return Context is not null && Context.IsAltEmailActive;
    }

    private void SetCompletionStatus(bool a)
    {
        CompletionStatus = a
            ? ProductOnboardingCompletionStatus.Completed
            : ProductOnboardingCompletionStatus.NotCompleted;
    }

    private async Task<Result<Email>> GetAltEmail()
    {
        try
        {
            var profile = await GetAlternativeIdProfile();
            // No profile, or a profile with an empty email list, yields an empty-message failure,
            // which InitializeContext treats as having no context.
            if (profile is null || !profile.Emails.Any())
            {
                return Result.Fail(string.Empty);
            }

            // Example: with emails [inactive A, active B] this picks B; with [inactive A, inactive
            // C] the fallback picks A.
            var activeEmail = profile.Emails.FirstOrDefault(a => a.IsActive);
            if (activeEmail is null)
            {
                activeEmail = profile.Emails.First();
            }

            return Result.Ok(activeEmail);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Failed to get Alternative Email");
            return Result.Fail(ex.Message);
        }
    }

    private async Task<bool> DoesActiveAltEmailExist()
    {
        try
        {
            var profile = await GetAlternativeIdProfile();
            return profile is not null && profile.Emails.Any(a => a.IsActive);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Failed to check if any active Alterantive Emails exist");
            return false;
        }
    }

    private async Task<AlternativeIdProfile?> GetAlternativeIdProfile()
    {
        // Profiles are refreshed before every read from the database, so both callers see data
        // fetched for this call.
        await _alternativeIdProfileService.RefreshProfiles();
        return await _alternativeIdProfileService.GetProfileFromDb();
    }

    private async Task<string?> GetCurrentUserEmail()
    {
        try
        {
            var user = await _userManager.GetCurrentUser();
            return user.Email;
        }
        catch (DomainException ex) when (ex.DomainType == DomainExceptionTypes.NoCurrentUser)
        {
            _logger.Error(ex, "Current user is empty.");
            return null;
        }
    }

    private static Result CheckAltEmailVerificationStatus(
        IEnumerable<Email> emails,
        string? userEmail
    )
    {
        if (userEmail is null)
        {
            return Result.Fail(string.Empty);
        }

        // The address comparison is exact and case-sensitive, so the same address in a different
        // casing does not count as verified.
        var isEmailVerified = emails.Any(q => q.IsActive && q.EmailAddress == userEmail);
        if (!isEmailVerified)
        {
            return Result.Fail(string.Empty);
        }

        return Result.Ok();
    }
}
