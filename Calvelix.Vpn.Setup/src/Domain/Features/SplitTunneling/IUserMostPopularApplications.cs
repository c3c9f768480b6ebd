/*
 * Declares a synchronous getter that returns a list of UserApplication entries.
 */
using System.Collections.Generic;

namespace Calvelix.Domain.Features.SplitTunneling
{
    public interface IUserMostPopularApplications
    {
        List<UserApplication> GetMostPopularUserApplications();
    }
}
