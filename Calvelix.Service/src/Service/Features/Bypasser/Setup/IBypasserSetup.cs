/*
 * Declares install and start steps, each reporting its outcome as a FluentResults Result.
 */
using FluentResults;

namespace Calvelix.Service.Features.Bypasser.Setup
{
    public interface IBypasserSetup
    {
        Task<Result> InstallBypasser();

        Task<Result> StartBypasser();
    }
}
