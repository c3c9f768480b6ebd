/*
 * Creates ExternalDeviceScanNotification as migration 30, storing a last notification time for
 * each device.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(30)] // 2025_09_25_001
public class AddExternalDeviceNotificationScan : Migration
{
    public override void Up()
    {
        // The unique DeviceId, up to 1024 characters, makes a second row for the same device fail
        // on insert.
        Create.Table("ExternalDeviceScanNotification")
            .WithColumn("Id").AsInt32().PrimaryKey().Identity()
            .WithColumn("DeviceId").AsString(1024).Unique()
            .WithColumn("LastNotificationTime").AsDateTime();
    }

    public override void Down()
    {
        Delete.Table("ExternalDeviceScanNotification");
    }
}
