/*
 * Contract for checking whether the bypasser is installed and installing it, both returning
 * Results.
 */
using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Infrastructure.Features.Bypasser;

public interface IBypasserSetupClient
{
    Task<Result<bool>> IsBypasserInstalled();
    Task<Result> InstallBypasser();
}
