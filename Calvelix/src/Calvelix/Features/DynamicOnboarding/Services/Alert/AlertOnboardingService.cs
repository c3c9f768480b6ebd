/*
 * Drives the Alert step of onboarding against the Alert API and keeps two pieces of shared state:
 * an immutable Context record, replaced through `with` copies, and a CompletionStatus flag.
 * InitializeContext must run first; without it Context stays null, SubmitUserEmail returns a
 * logged failure, and the status and resend calls send a null email id. SubmitUserEmail refreshes
 * the known emails, then resends confirmation for a pending address, accepts an active or scanning
 * one, or submits a new one. A later code submission or status poll can mark the step completed.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Calvelix.API.Alert;
using Calvelix.API.Enums;
using Calvelix.API.Errors;
using Calvelix.API.Models.Alert;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.DynamicOnboarding.Alert;
using Calvelix.Domain.Features.DynamicOnboarding.Enums;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Authentication;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Errors;
using Calvelix.Features.DynamicOnboarding.Extensions;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.Services.Alert;

public class AlertOnboardingService(
    IUserManager userManager,
    IAlertApiClient alertApiClient,
    IFeatureAvailabilityProvider featureAvailabilityProvider) : IAlertOnboardingService
{
    private readonly IUserManager _userManager = userManager;
    private readonly IAlertApiClient _alertApiClient = alertApiClient;
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider = featureAvailabilityProvider;
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Null until InitializeContext runs. NewEmailId starts as Guid.Empty and NewEmail as empty,
    /// and both are filled only after a send or resend succeeds.
    /// </summary>
    public AlertOnboardingContext? Context { get; private set; }
    public ProductOnboardingCompletionStatus CompletionStatus { get; private set; }

    public async Task<OnboardingProductDetails> GetProductDetails()
    {
        var isAlertProductAvailable = await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Alert);
        var isAlreadyOnboarded = await IsCurrentUserActiveInAlert();

        return new OnboardingProductDetails
        {
            IsAvailable = isAlertProductAvailable,
            ProductName = "Alert",
            IsAlreadyOnboarded = isAlreadyOnboarded
        };
    }

    public async Task InitializeContext()
    {
        CompletionStatus = ProductOnboardingCompletionStatus.NotCompleted;

        // A failed email listing gives an empty list rather than a failure, and a missing current
        // user gives an empty email.
        var existingEmails = await GetExistingEmails();
        var currentUserEmail = await GetCurrentUserEmail();

        Context = new AlertOnboardingContext(currentUserEmail, Guid.Empty, string.Empty, existingEmails);
    }

    /// <summary>
    /// A successful code marks the step completed and a failed one reverts it, whatever email
    /// status the response carries. HTTP errors map to a specific verification error type, and any
    /// other error maps to Unknown.
    /// </summary>
    public async Task<Result<AlertEmailDetails>> SubmitEmailVerificationCode(string code)
    {
        return (await _alertApiClient.SubmitConfirmationCodeAsync(code))
            .OnSuccess(_ => CompletionStatus = ProductOnboardingCompletionStatus.Completed)
            .OnFailure(_ => CompletionStatus = ProductOnboardingCompletionStatus.NotCompleted)
            .ToResult(MapToAlertEmailDetails)
            .MapErrors(error =>
            {
                return error is HttpError httpError
                    ? new EmailVerificationCodeError(httpError.MapToVerificationErrorType())
                    : new EmailVerificationCodeError(EmailVerificationCodeErrorType.Unknown);
            });
    }

    public async Task<Result<AlertEmailDetails>> SubmitUserEmail(string email)
    {
        try
        {
            // Re-fetches the email list so the checks below see addresses added or verified since
            // initialization. With a null Context this does nothing, and the next check throws.
            await UpdateContext();

            if (Context == null)
            {
                throw new InvalidOperationException("Context is null.");
            }

            // A pending address already exists, so its confirmation email is resent instead of
            // submitting the address again.
            if (Context.ExistingEmails.DoesEmailWithStatusExist(
                [AlertEmailStatus.Pending], email, out var emailDetails))
            {
                return await ResendConfirmationEmail(emailDetails!);
            }

            // An address that is already active or scanning needs no verification, so the step
            // completes at once; Context keeps whatever NewEmailId it held before.
            if (Context.ExistingEmails.DoesEmailWithStatusExist(
                [AlertEmailStatus.Active, AlertEmailStatus.Scanning], email, out var existingNotificationEmail))
            {
                CompletionStatus = ProductOnboardingCompletionStatus.Completed;
                return Result.Ok(existingNotificationEmail!);
            }

            return await SendUserEmail(email);
        }
        catch (Exception exception)
        {
            _logger.Error(exception);
            return Result.Fail(new Error(exception.Message));
        }
    }

    /// <summary>
    /// Polls the email last stored in Context. Reading Value of a failed API result throws and is
    /// caught into a failed result. A non-completing status leaves the flag unchanged.
    /// </summary>
    public async Task<Result<AlertEmailStatus>> GetAlertEmailStatus()
    {
        return await Result.Try(async Task<AlertEmailStatus> () =>
        {
            var alertApiAlertEmailStatusResponse = await _alertApiClient.GetAlertEmailStatusAsync(Context?.NewEmailId.ToString());
            var alertEmailStatus = alertApiAlertEmailStatusResponse.Value.Status.MapToEnum<AlertEmailStatus>();
            SetCompletionStatus(alertEmailStatus);
            return alertEmailStatus;
        }, exception =>
        {
            _logger.Error(exception, "Failed to get alert email status.");
            return new Error(exception.Message);
        });
    }

    /// <summary>
    /// The response body is discarded and only success or failure is returned; a failed API result
    /// throws on Value and becomes a failure.
    /// </summary>
    public async Task<Result> ResendVerificationCode()
    {
        return (await Result.Try(async Task<AlertEmailDetailsResponse> () =>
        {
            var alertApiResendVerificationCodeResponse = await _alertApiClient.ResendVerificationCode(Context?.NewEmailId.ToString());
            return alertApiResendVerificationCodeResponse.Value;
        }, exception =>
        {
            _logger.Error(exception, "Failed to resend verification code.");
            return new Error(exception.Message);
        })).ToResult();
    }

    /// <summary>
    /// The email match is exact and case-sensitive; with no current user, the empty email matches
    /// only an entry whose address is empty.
    /// </summary>
    public async Task<bool> IsCurrentUserActiveInAlert()
    {
        var existingEmails = await GetExistingEmails();
        var currentUserEmail = await GetCurrentUserEmail();

        return existingEmails.Any(emailDetails =>
            emailDetails.Status is AlertEmailStatus.Active or AlertEmailStatus.Scanning &&
            emailDetails.Email == currentUserEmail);
    }

    /// <summary>
    /// API failures become an empty list, so callers cannot tell a failed fetch from a user with no
    /// emails.
    /// </summary>
    private async Task<List<AlertEmailDetails>> GetExistingEmails()
    {
        return (await _alertApiClient.GetAlertEmailsStatusAsync())
            .Map(responses => responses.Select(MapToAlertEmailDetails))
            .GetValueOrDefault(new List<AlertEmailDetails>())
            .ToList();
    }

    private async Task UpdateContext()
    {
        if (Context == null)
        {
            return;
        }

        var updatedExistingEmails = await GetExistingEmails();
        // The copy keeps the new email id and address, and only the email list is replaced.
        Context = Context with { ExistingEmails = updatedExistingEmails };
    }

    /// <summary>
    /// Only the no-current-user domain exception is caught; any other exception propagates.
    /// </summary>
    private async Task<string> GetCurrentUserEmail()
    {
        try
        {
            return (await _userManager.GetCurrentUser()).Email;
        }
        catch (DomainException e) when (e.DomainType == DomainExceptionTypes.NoCurrentUser)
        {
            _logger.Error(e, "Current user is empty.");
            return string.Empty;
        }
    }

    /// <summary>
    /// Stores the new email's id in Context so that later status polls and code resends target it;
    /// the status in the submit response may already complete the step.
    /// </summary>
    private async Task<Result<AlertEmailDetails>> SendUserEmail(string email)
    {
        return (await _alertApiClient.SubmitAlertEmailAsync(email))
            .Map(MapToAlertEmailDetails)
            .OnSuccess(emailDetails =>
            {
                SetEmailToContext(emailDetails.Id, emailDetails.Email);
                SetCompletionStatus(emailDetails.Status);
            });
    }

    /// <summary>
    /// Only promotes: Active or Scanning sets Completed, and any other status leaves the current
    /// value, so this never undoes a completion.
    /// </summary>
    private void SetCompletionStatus(AlertEmailStatus status)
    {
        var isEmailStatusCompleted = status is
            AlertEmailStatus.Active or AlertEmailStatus.Scanning;

        if (isEmailStatusCompleted)
        {
            CompletionStatus = ProductOnboardingCompletionStatus.Completed;
        }
    }

    /// <summary>
    /// Unlike SendUserEmail, a successful resend updates Context but not the completion status.
    /// </summary>
    private async Task<Result<AlertEmailDetails>> ResendConfirmationEmail(AlertEmailDetails emailDetails)
    {
        return (await _alertApiClient.ResendConfirmationEmailAsync(emailDetails.Email, emailDetails.Id.ToString()))
            .Map(MapToAlertEmailDetails)
            .OnSuccess(details => SetEmailToContext(details.Id, details.Email));
    }

    private static AlertEmailDetails MapToAlertEmailDetails(AlertEmailDetailsResponse response)
    {
        return new AlertEmailDetails(response.Id, response.Email, response.Status.MapToEnum<AlertEmailStatus>());
    }

    private void SetEmailToContext(Guid emailId, string email)
    {
        if (Context == null)
        {
            return;
        }

        Context = Context with { NewEmailId = emailId, NewEmail = email };
    }
}
