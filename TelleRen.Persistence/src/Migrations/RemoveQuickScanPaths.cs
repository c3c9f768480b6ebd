/*
 * Migration 20 drops QuickScanPaths from AntivirusSettings through raw SQL, and Down re-adds it as
 * nullable text of up to 10000 characters.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(20)] // 2025_06_06_002
public class RemoveQuickScanPaths : Migration
{
    public override void Up()
    {
        Execute.Sql("ALTER TABLE AntivirusSettings DROP COLUMN QuickScanPaths");
    }

    public override void Down()
    {
        Alter.Table("AntivirusSettings")
            .AddColumn("QuickScanPaths")
            .AsString(10_000)
            .Nullable();
    }
}
