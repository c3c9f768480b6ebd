using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Registration;
using Xunit;

namespace Calvelix.Utilities.Tests;

public class RegistrationTests
{
    [Fact]
    public void Antivirus_product_detection_registers_the_provider_its_consumers_ask_for()
    {
        var builder = new ContainerBuilder();
        // Bound as a list: index 0 is its one entry.
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["AntivirusProductDetection:IgnoredProductNames:0"] = "Windows Defender" })
            .Build();
        builder.RegisterAntivirusProductDetection(configuration);

        using var container = builder.Build();

        // Consumers resolve the interface, so registering only the concrete type would fail this.
        Assert.IsType<WscAntivirusProductsProvider>(container.Resolve<IAntivirusProductsProvider>());
    }
}
