/*
 * Applies a new set of blocked web categories to the running DNS filter as a reversible workflow
 * step. Run reads all known categories and the stored filter settings. It then maps the context's
 * blocked category ids to their bitwise flags and passes them to the filter service. Rollback
 * restores the flags taken from storage. Storage itself is never written here.
 */
using NLog;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;
public class UpdateBlockedCategoriesStep : ReversibleStepBase, IReversibleStep<ISettings>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IDnsFilterService _dnsFilterService;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    /// <summary>
    /// Starts empty. If storage held no settings or no flags, Rollback sets an empty category list
    /// instead of keeping the new one.
    /// </summary>
    private ulong[] _originalWcbCategoriesBitwiseFlags = Array.Empty<ulong>();

    public UpdateBlockedCategoriesStep(IDnsFilterService dnsFilterService, IWebContentBlockerRepository webContentBlockerRepository)
    {
        _dnsFilterService = dnsFilterService;
        _webContentBlockerRepository = webContentBlockerRepository;
    }

    public async Task Run(ISettings context, CancellationToken token)
    {
        var blockCategories = await _webContentBlockerRepository.GetWebContentBlockerCategories();
        await SaveOriginalCategoryBitwiseFlags();
        var blockedCategoriesBitwiseFlags = MapBitwiseFlags(context.Settings.BlockedWebCategoryIds, blockCategories);

        _logger.Info($"Settings DNS filter categories. Bitwiseflags: {string.Join(", ", blockedCategoriesBitwiseFlags)}");
        _dnsFilterService.SetCategories(blockedCategoriesBitwiseFlags);
    }

    public Task Rollback(ISettings context)
    {
        _dnsFilterService.SetCategories(_originalWcbCategoriesBitwiseFlags);
        return Task.CompletedTask;
    }

    private static ulong[] MapBitwiseFlags(List<Guid> blockedWebCategoryIds, List<WebContentBlockerCategory> blockedWebCategories)
    {
        // The result follows the order of the categories list, not of the ids. An empty id list
        // gives an empty array, which clears every blocked category.
        return blockedWebCategories.Where(p => blockedWebCategoryIds.Contains(p.Id)).Select(p => p.BitwiseFlag).ToArray();
    }

    private async Task SaveOriginalCategoryBitwiseFlags()
    {
        var savedSettings = await _webContentBlockerRepository.GetDnsFilterSettings();
        if (savedSettings?.WebCategoryBitwiseFlags != null)
        {
            _originalWcbCategoriesBitwiseFlags = savedSettings.WebCategoryBitwiseFlags;
        }
    }
}
