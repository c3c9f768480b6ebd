/*
 * Returns the user's most popular applications as a list.
 */
namespace Calvelix.Domain.Features.SplitTunneling;

public interface IUserMostPopularApplications
{
    List<UserApplication> GetMostPopularUserApplications();
}
