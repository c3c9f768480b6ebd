using System.Reflection;
using System.Text.RegularExpressions;
using TelleRen.Core.Contracts.NetProtection;
using TelleRen.Core.Contracts.NetProtection.Options;
using Calvelix.AntivirusService.Resources.Translations;

namespace Calvelix.AntivirusService.Features.NetProtection.Providers;

/// <summary>
/// Writes the engine's blocking pages into the blocking pages directory and returns their paths.
/// Each page is an embedded template whose {{Key}} placeholders are filled with the current
/// translations, so pages are written again after a language change.
/// </summary>
public class BlockingPagesGenerator : IBlockingPagesGenerator
{
    private static readonly Regex _placeholder = new(@"\{\{(\w+)\}\}", RegexOptions.Compiled);
    private readonly BlockingPagesOptions _options;

    public BlockingPagesGenerator(BlockingPagesOptions options)
    {
        _options = options;
    }

    public Task<string> GenerateFileDetectedBlockingPage() => Generate(_options.FileDetectedBlockingPageResourcePath);

    public Task<string> GenerateAucCategoryDetectionBlockingPage() => Generate(_options.AucCategoryDetectionBlockingPageResourcePath);

    public Task<string> GenerateBlacklistedBlockingPage() => Generate(_options.BlacklistedBlockingPageResourcePath);

    private async Task<string> Generate(string resourcePath)
    {
        // Resource paths are written with backslashes; the embedded name uses dots.
        var resourceName = resourcePath.Replace('\\', '.');
        await using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName)
                                 ?? throw new FileNotFoundException($"Blocking page resource {resourceName} not found");
        using var reader = new StreamReader(stream);
        var template = await reader.ReadToEndAsync();

        var page = _placeholder.Replace(template, match =>
            Texts.ResourceManager.GetString(match.Groups[1].Value, Texts.Culture) ?? match.Value);

        Directory.CreateDirectory(_options.BlockingPagesDirectory);
        var pagePath = Path.Combine(_options.BlockingPagesDirectory, resourceName.Split('.')[^2] + ".html");
        await File.WriteAllTextAsync(pagePath, page);
        return pagePath;
    }
}
