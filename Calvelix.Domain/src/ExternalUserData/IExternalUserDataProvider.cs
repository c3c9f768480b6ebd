/*
 * Fetches external user data with a given retry count and returns a FluentResults Result.
 */
using FluentResults;

namespace Calvelix.Domain.ExternalUserData;

public interface IExternalUserDataProvider
{
    Task<Result<ExternalUserDataInfo>> GetExternalUserData(int retries);
}
