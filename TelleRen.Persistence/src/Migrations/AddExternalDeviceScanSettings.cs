/*
 * Migration 33 moves the startup notification flag out of AntivirusSettings into a new
 * ExternalDeviceScanSettings table, which also holds a ShouldIncludeExternalDevicesToScan flag.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(33)] // 2025_10_09_001
public class AddExternalDeviceScanSettings : Migration
{
    public override void Up()
    {
        Create.Table("ExternalDeviceScanSettings")
            .WithColumn("Id").AsInt32().PrimaryKey().Identity()
            .WithColumn("ShouldIncludeExternalDevicesToScan").AsBoolean().WithDefaultValue(false)
            .WithColumn("ShouldTurnOnExternalDeviceNotificationOnStartUp").AsBoolean().WithDefaultValue(false);
        // Copies one row per AntivirusSettings row, and ShouldIncludeExternalDevicesToScan takes
        // its false default; with no source rows the new table stays empty. This must run before
        // the column is dropped below, or the SELECT has nothing to read.
        Execute.Sql(@"
            INSERT INTO ExternalDeviceScanSettings (ShouldTurnOnExternalDeviceNotificationOnStartUp)
            SELECT ShouldTurnOnExternalDeviceNotificationOnStartUp
            FROM AntivirusSettings");
        Delete.Column("ShouldTurnOnExternalDeviceNotificationOnStartUp")
            .FromTable("AntivirusSettings");
    }

    public override void Down()
    {
        // Down re-adds the column on AntivirusSettings first, then drops the new table.
        Alter.Table("AntivirusSettings")
            .AddColumn("ShouldTurnOnExternalDeviceNotificationOnStartUp")
            .AsBoolean()
            .WithDefaultValue(false);
        
        Delete.Table("ExternalDeviceScanSettings");
    }
}
