/*
 * Contract giving bypasser data both as a DTO and as an encrypted string.
 */
using System.Threading.Tasks;
using Calvelix.Infrastructure.Diagnostics.Contracts.Bypasser;

namespace Calvelix.Infrastructure.Features.Bypasser;

public interface IBypasserDataService
{
    Task<BypasserDataDto> GetBypasserData();
    Task<string> GetEncryptedBypasserData();
}
