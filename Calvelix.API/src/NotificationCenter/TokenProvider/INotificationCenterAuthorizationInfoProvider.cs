using FluentResults;

namespace Calvelix.API.NotificationCenter.TokenProvider;

public interface INotificationCenterAuthorizationInfoProvider
{
	/// <summary>
	/// The cached authorization token while it is unexpired, else a freshly fetched one.
	/// </summary>
	Task<Result<string>> GetToken();

	Task<Result<string>> GetApiKey();

	Task<bool> TryRefreshAuthorizationInfo();
}
