using TelleRen.Persistence.Contracts.License;
using TelleRen.Persistence.Contracts.RealtimeProtection;
using TelleRen.Persistence.EntityFramework.Repositories;
using Xunit;

namespace TelleRen.Persistence.Tests;

public class SettingsRepositoryTests
{
    [Fact]
    public async Task AntivirusSettings_EachSaveKeepsTheOtherValues()
    {
        using var db = new TempDatabase();
        var repository = new AntivirusSettingsRepository(db.Options);
        var updatedAt = new DateTime(2025, 10, 1, 8, 0, 0);

        // With no date saved yet the result is DateTime.MinValue, not null.
        Assert.Equal(DateTime.MinValue, await repository.GetLastUpdateUtcDate());

        await repository.SaveLastUpdateUtcDate(updatedAt);
        await repository.SetRealtimeProtectionStatus(RealtimeProtectionStatus.Snoozed);
        await repository.SaveCurrentLicenseType(LicenseType.Full);
        // Each call writes one field; the reads below show none of them overwrote the others.
        await repository.SaveCultureName("de-DE");

        var settings = await repository.GetAntivirusSettings();
        Assert.Equal(updatedAt, settings.LastUpdateDate);
        Assert.Equal(RealtimeProtectionStatus.Snoozed, settings.RealtimeProtectionStatus);
        Assert.Equal(LicenseType.Full, settings.CurrentLicenseType);
        Assert.Equal("de-DE", await repository.GetCultureName());
    }

    [Fact]
    public async Task SingleRowSettings_AreCreatedOnFirstWriteAndUpdatedInPlace()
    {
        using var db = new TempDatabase();

        var statistics = new NetProtectionStatisticsRepository(db.Options);
        await statistics.IncreaseMaliciousWebsitesBlockedCountBy(2);
        await statistics.IncreaseMaliciousWebsitesBlockedCountBy(3);
        // The increases add up: 2 + 3 = 5.
        Assert.Equal(5, await statistics.GetMaliciousWebsitesBlockedCount());
        await statistics.ResetMaliciousWebsitesBlockedCount();
        Assert.Equal(0, await statistics.GetMaliciousWebsitesBlockedCount());

        var privacy = new PrivacySettingsRepository(db.Options);
        // Before any write the feature reads as enabled.
        Assert.True(await privacy.IsWebcamProtectionFeatureEnabled());
        await privacy.SetIsWebcamProtectionFeatureEnabled(false);
        await privacy.SetShouldEnableWebcamProtectionOnStartup(true);
        Assert.False(await privacy.IsWebcamProtectionFeatureEnabled());
        Assert.True(await privacy.ShouldEnableWebcamProtectionOnStartup());

        var netProtection = new NetProtectionSettingsRepository(db.Options);
        // Never set reads as null, distinct from false.
        Assert.Null(await netProtection.GetShouldStartNetProtectionOnStartup());
        await netProtection.SetShouldStartNetProtectionOnStartup(true);
        Assert.True(await netProtection.GetShouldStartNetProtectionOnStartup());
    }

    [Fact]
    public async Task ExternalDeviceNotificationTime_IsKeptPerDevice()
    {
        using var db = new TempDatabase();
        var repository = new ExternalDeviceScanNotificationRepository(db.Options);
        var first = new DateTime(2025, 10, 1, 8, 0, 0);

        Assert.Null(await repository.GetScanNotification("usb-1"));

        await repository.UpdateNotificationTime("usb-1", first);
        await repository.UpdateNotificationTime("usb-2", first);
        // Updating usb-1 again changes only its time; usb-2 keeps its own.
        await repository.UpdateNotificationTime("usb-1", first.AddHours(1));

        Assert.Equal(first.AddHours(1), (await repository.GetScanNotification("usb-1")).LastNotificationTime);
        Assert.Equal(first, (await repository.GetScanNotification("usb-2")).LastNotificationTime);
    }
}
