/*
 * Contract that returns the user's applications as UserApplication entries from the split
 * tunneling feature.
 */
using System.Collections.Generic;
using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Domain
{
    public interface IUserApplicationProvider
    {
        List<UserApplication> GetUserApps();
    }
}
