/*
 * Declares two external user data checks, one of them named as retrying.
 */
namespace Calvelix.Domain.ExternalUserData;

public interface IExternalUserDataNotifier
{
    Task CheckExternalUserDataWithRetries();
    Task CheckExternalUserData();
}
