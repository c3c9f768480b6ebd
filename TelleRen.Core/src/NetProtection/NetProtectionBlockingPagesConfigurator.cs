using System.Threading.Tasks;
using TelleRen.Core.Contracts.NetProtection;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.NetProtection;

/// <summary>
/// Generates the three blocking pages and points the engine at them; nothing is done while web
/// protection is not initialized.
/// </summary>
public class NetProtectionBlockingPagesConfigurator : INetProtectionBlockingPagesConfigurator
{
    private readonly IBlockingPagesGenerator _blockingPagesGenerator;
    private readonly INetProtectionConfigurationClient _configurationClient;
    private readonly INetProtectionScanner _netProtectionScanner;

    public NetProtectionBlockingPagesConfigurator(
        IBlockingPagesGenerator blockingPagesGenerator,
        INetProtectionConfigurationClient configurationClient,
        INetProtectionScanner netProtectionScanner)
    {
        _blockingPagesGenerator = blockingPagesGenerator;
        _configurationClient = configurationClient;
        _netProtectionScanner = netProtectionScanner;
    }

    public async Task ConfigureBlockingPages()
    {
        // Reads only the scanner's flag, so calling this before StartNotifier quietly does
        // nothing.
        if (!await _netProtectionScanner.IsInitialized())
        {
            return;
        }

        // Each page is generated and set before the next; a failure stops the rest and leaves the
        // earlier pages set.
        await _configurationClient.SetOnFileDetectionBlockingPage(await _blockingPagesGenerator.GenerateFileDetectedBlockingPage());
        await _configurationClient.SetOnAucCategoryDetectionBlockingPage(await _blockingPagesGenerator.GenerateAucCategoryDetectionBlockingPage());
        await _configurationClient.SetOnBlacklistedBlockingPage(await _blockingPagesGenerator.GenerateBlacklistedBlockingPage());
    }
}
