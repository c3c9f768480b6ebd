using TelleRen.Persistence.Contracts.FeaturesAvailability;
using TelleRen.Persistence.Contracts.Reporting;
using TelleRen.Persistence.EntityFramework.Repositories;
using Xunit;

namespace TelleRen.Persistence.Tests;

public class FeatureAndReportRepositoryTests
{
    [Fact]
    public async Task UpdateFeatures_ReplacesTheStoredSet()
    {
        using var db = new TempDatabase();
        var repository = new FeatureRepository(db.Options);

        await repository.UpdateFeatures(new Feature { Name = "NetProtection", IsEnabled = true }, new Feature { Name = "Webcam", IsEnabled = true });
        // The second call holds only one feature, so the stored set is replaced, not merged.
        await repository.UpdateFeatures(new Feature { Name = "NetProtection", IsEnabled = false });

        Assert.False((await repository.GetFeature("NetProtection")).IsEnabled);
        // A feature that is no longer stored reads as null.
        Assert.Null(await repository.GetFeature("Webcam"));
    }

    [Fact]
    public async Task SavedReport_IsReadBackByName()
    {
        using var db = new TempDatabase();
        var repository = new ReportRepository(db.Options);
        var report = new NetProtectionStatisticsModel { ReportDate = new DateTime(2025, 10, 1), TotalMaliciousWebsitesBlocked = 4 };

        // A name never saved reads as null.
        Assert.Null(await repository.GetReport<NetProtectionStatisticsModel>("net"));
        await repository.SaveReport("net", report);

        // Two separate instances are compared, so this relies on the model's own equality.
        Assert.Equal(report, await repository.GetReport<NetProtectionStatisticsModel>("net"));
    }

    [Fact]
    public async Task SavingAReportAgain_ReplacesIt()
    {
        using var db = new TempDatabase();
        var repository = new ReportRepository(db.Options);

        await repository.SaveReport("net", new NetProtectionStatisticsModel { ReportDate = DateTime.Today, TotalMaliciousWebsitesBlocked = 4 });
        // Saving under the same name overwrites the report instead of adding a second one.
        await repository.SaveReport("net", new NetProtectionStatisticsModel { ReportDate = DateTime.Today, TotalMaliciousWebsitesBlocked = 5 });

        Assert.Equal(5, (await repository.GetReport<NetProtectionStatisticsModel>("net")).TotalMaliciousWebsitesBlocked);
    }
}
