/*
 * Passes each exclusion call from the hub interface on to MediatR as a command or query; the hub
 * holds no state beyond the sender and adds no logic of its own. Scan exclusions are added as a
 * batch but removed one at a time by path, while web exclusions are removed by their numeric id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Exclusions.Hubs;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Features.Exclusions.Commands;
using Calvelix.AntivirusService.Features.Exclusions.Queries;
using MediatR;

namespace Calvelix.AntivirusService.Features.Exclusions.Hubs {
  public class ExclusionHub : IExclusionHubServer {
    private readonly ISender _requestSender;

    public ExclusionHub(ISender requestSender) {
      _requestSender = requestSender;
    }

    public async Task AddScanExclusions(ScanExclusion[] exclusions) {
      await _requestSender.Send(new AddScanExclusionsCommand { ExclusionsToAdd = exclusions });
    }

    public async Task RemoveScanExclusion(string exclusionPath) {
      await _requestSender.Send(new RemoveScanExclusionCommand { FilePath = exclusionPath });
    }

    /// <summary>
    /// Returns the handler's list as it comes back, with no filtering or reshaping in the hub.
    /// </summary>
    public async Task<List<ScanExclusion>> GetScanExclusions() {
      return await _requestSender.Send(new ScanExclusionsQuery());
    }

    public async Task<bool> IsWebExclusionAdded(string address, WebExclusionType webExclusionType) {
      return await _requestSender.Send(new IsWebExclusionAddedQuery { ExclusionType = webExclusionType, Address = address });
    }

    /// <summary>
    /// The notify flag only travels inside the command; the hub itself sends no notification.
    /// </summary>
    public async Task AddWebExclusion(string address, WebExclusionType webExclusionType, bool shouldNotifyWhenAdded) {
      await _requestSender.Send(new AddWebExclusionCommand { Address = address, WebExclusionType = webExclusionType, ShouldNotifyWhenAdded = shouldNotifyWhenAdded});
    }

    public async Task RemoveWebExclusion(int id) {
      await _requestSender.Send(new RemoveWebExclusionCommand { Id = id });
    }

    public async Task<int> GetAllExclusionsCount() {
      return await _requestSender.Send(new ExclusionCountQuery());
    }

    public async Task<List<WebExclusion>> GetWebExclusions() {
      return await _requestSender.Send(new WebExclusionsQuery());
    }
  }
}
