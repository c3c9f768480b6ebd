/*
 * Adds the ShouldTurnOnExternalDeviceNotificationOnStartUp flag to AntivirusSettings as migration
 * 29; migration 33 later moves it into ExternalDeviceScanSettings.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(29)] // 2025_09_24_001
public class AddExternalDevice : Migration
{
    public override void Up()
    {
        // The false default gives every existing row a value.
        Alter.Table("AntivirusSettings")
            .AddColumn("ShouldTurnOnExternalDeviceNotificationOnStartUp")
            .AsBoolean()
            .WithDefaultValue(false);
    }

    public override void Down()
    {
        Delete.Column("ShouldTurnOnExternalDeviceNotificationOnStartUp")
            .FromTable("AntivirusSettings");
    }
}
