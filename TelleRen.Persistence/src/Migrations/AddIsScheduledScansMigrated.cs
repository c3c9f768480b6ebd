/*
 * Adds IsScheduledScansMigrationCompleted to AntivirusSettings as migration 15; with the false
 * default, existing rows read as not completed until set.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(15)] // 2025_02_06_001
public class AddIsScheduledScansMigrated : Migration
{
    public override void Up()
    {
        Alter.Table("AntivirusSettings")
            .AddColumn("IsScheduledScansMigrationCompleted")
            .AsBoolean()
            .WithDefaultValue(false);
    }

    public override void Down()
    {
        Delete.Column("IsScheduledScansMigrationCompleted").FromTable("AntivirusSettings");
    }
}
