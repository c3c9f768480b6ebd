using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.API.Models.Alert;

namespace Calvelix.API.Alert
{
    /// <summary>
    /// Each call returns a FluentResults result. Most calls for a single email identify it by its
    /// guid string rather than its address.
    /// </summary>
    public interface IAlertApiClient
    {
        Task<Result<IEnumerable<AlertEmailDetailsResponse>>> GetAlertEmailsStatusAsync();

        Task<Result<AlertEmailDetailsResponse>> SubmitAlertEmailAsync(string email);

        Task<Result<AlertEmailDetailsResponse>> SubmitConfirmationCodeAsync(string code);

        Task<Result<AlertEmailDetailsResponse>> GetAlertEmailStatusAsync(string emailGuid);

        Task<Result<AlertEmailDetailsResponse>> ResendConfirmationEmailAsync(string email, string emailGuid);

        Task<Result<AlertEmailDetailsResponse>> ResendVerificationCode(string emailGuid);
    }
}
