/*
 * Migration 26 drops SnoozeInfo from both AntivirusSettings and NetProtectionSettings, the latter
 * created by migration 24.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(26)] // 2025_09_15_001
public class RemoveSnoozeInfo : Migration
{
    public override void Up()
    {
        Delete.Column("SnoozeInfo").FromTable("AntivirusSettings");
        Delete.Column("SnoozeInfo").FromTable("NetProtectionSettings");
    }

    public override void Down()
    {
        // Down brings both columns back as nullable text of up to 10000 characters, so existing
        // rows need no value.
        Alter.Table("AntivirusSettings")
            .AddColumn("SnoozeInfo")
            .AsString(10_000).Nullable();
        Alter.Table("NetProtectionSettings")
            .AddColumn("SnoozeInfo")
            .AsString(10_000).Nullable();
    }
}
