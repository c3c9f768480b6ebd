/*
 * Wraps calls to an HTTP identity-email service in FluentResults values, so callers get a Result
 * instead of an exception. Each method builds a relative URL from the email endpoint and sends a
 * GET or POST through the injected HttpClient. The response goes to the ToResult extension, which
 * turns it into a typed result. Any exception thrown along the way becomes a failed Result holding
 * only its message. The methods share nothing but the HttpClient, and none needs another to be
 * called first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.API.Http;
using Calvelix.API.Models.Alert;

namespace Calvelix.API.Alert
{
    public class AlertApiClient : IAlertApiClient
    {
        /// <summary>
        /// This client is injected and never disposed here, and every endpoint below is relative,
        /// so it resolves against the client's base address.
        /// </summary>
        private readonly System.Net.Http.HttpClient _httpClient;
        
        /// <summary>
        /// This suffix goes after an email id, and both resend methods use it with different HTTP
        /// verbs.
        /// </summary>
        private const string AlertResendCodePostfix = "resend-confirmation";
        private const string AlertEmailEndpoint = "v1/identity/email";
        private const string SubmitConfirmationCodeEndpoint = "v1/identity/email/confirm";
        public AlertApiClient(System.Net.Http.HttpClient httpClient)
        {
            this._httpClient = httpClient;
        }

        public async Task<Result<IEnumerable<AlertEmailDetailsResponse>>> GetAlertEmailsStatusAsync()
        {
            try
            {
                // The using block disposes the response only after ToResult has read it.
                using (var response = await _httpClient.GetAsync(AlertEmailEndpoint))
                {
                    return await response.ToResult<IEnumerable<AlertEmailDetailsResponse>>();
                }
            }
            catch (System.Exception ex)
            {
                // Only the exception's message is kept in the failure; its type and stack trace
                // are dropped.
                return Result.Fail<IEnumerable<AlertEmailDetailsResponse>>(ex.Message);
            }
        }

        public async Task<Result<AlertEmailDetailsResponse>> SubmitAlertEmailAsync(string email)
        {
            try 
            {
                var request = new AlertEmail()
                {
                    Email = email
                };

                // The body is the AlertEmail object, encoded by the project's JSON helper.
                using (var response = await _httpClient.PostFromJsonEncodedContentAsync(AlertEmailEndpoint, request))
                {
                    return await response.ToResult<AlertEmailDetailsResponse>();
                }
            }
            catch (System.Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }

        public async Task<Result<AlertEmailDetailsResponse>> SubmitConfirmationCodeAsync(string code)
        {
            try 
            {                
                // The code is appended as given with no request body, so code "123456" posts empty
                // content to v1/identity/email/confirm/123456.
                using var response = await _httpClient.PostAsync(SubmitConfirmationCodeEndpoint + "/" + code, null);
                return await response.ToResult<AlertEmailDetailsResponse>();
            }
            catch (System.Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }

        public async Task<Result<AlertEmailDetailsResponse>> GetAlertEmailStatusAsync(string emailGuid)
        {
            try
            {
                using (var response = await _httpClient.GetAsync(AlertEmailEndpoint + "/" + emailGuid))
                {
                    return await response.ToResult<AlertEmailDetailsResponse>();
                }
            }
            catch (System.Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }

        public async Task<Result<AlertEmailDetailsResponse>> ResendConfirmationEmailAsync(string email, string emailGuid)
        {
            try 
            {
                var request = new AlertEmail()
                {
                    Email = email
                };

                // With emailGuid "abc" this posts the email in the body to
                // v1/identity/email/abc/resend-confirmation.
                using (var response = await _httpClient.PostFromJsonEncodedContentAsync(AlertEmailEndpoint + "/" + emailGuid + "/" +AlertResendCodePostfix, request))
                {
                    return await response.ToResult<AlertEmailDetailsResponse>();
                }
            }
            catch (System.Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }

        public async Task<Result<AlertEmailDetailsResponse>> ResendVerificationCode(string emailGuid)
        {
            try
            {
                // This is the same path as in ResendConfirmationEmailAsync, but sent as a GET with
                // no body and no email.
                using var response =
                    await _httpClient.GetAsync($"{AlertEmailEndpoint}/{emailGuid}/{AlertResendCodePostfix}");
                
                return await response.ToResult<AlertEmailDetailsResponse>();
            }
            catch (System.Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }
    }
}
