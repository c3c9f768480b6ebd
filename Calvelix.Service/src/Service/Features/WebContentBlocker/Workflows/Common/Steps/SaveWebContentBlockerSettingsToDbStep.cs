/*
 * Writes the context's web content blocker settings to the repository and keeps the previously
 * stored settings so Rollback can write them back. If nothing was stored before, Rollback leaves
 * the new settings in place.
 */
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class SaveWebContentBlockerSettingsToDbStep : ReversibleStepBase, IReversibleStep<ISettings>
{
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    private WebContentBlockerSettingsData? _originalWebContentBlockerSettingsData;

    public SaveWebContentBlockerSettingsToDbStep(IWebContentBlockerRepository webContentBlockerRepository)
    {
        _webContentBlockerRepository = webContentBlockerRepository;
    }

    public async Task Run(ISettings context, CancellationToken token)
    {
        var originalWebContentBlockerSettingsData = await _webContentBlockerRepository.GetWebContentBlockerSettings();

        var webContentBlockerSettingsData = WebContentBlockerSettingsMapper.MapToData(context.Settings);
        await _webContentBlockerRepository.SaveWebContentBlockerSettings(webContentBlockerSettingsData);

        // This is assigned only after the save succeeds, so if mapping or saving throws, Rollback
        // finds null and writes nothing.
        _originalWebContentBlockerSettingsData = originalWebContentBlockerSettingsData;
    }

    public async Task Rollback(ISettings context)
    {
        // Null covers two cases: there were no prior settings, or Run did not complete.
        if (_originalWebContentBlockerSettingsData is null)
        {
            return;
        }

        await _webContentBlockerRepository.SaveWebContentBlockerSettings(_originalWebContentBlockerSettingsData);
    }
}
