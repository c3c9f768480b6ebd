/*
 * Migration 22 drops LicensePath and LicenseId from AntivirusSettings through raw SQL; Down
 * re-adds them, LicensePath as nullable text of up to 10000 characters and LicenseId as an
 * integer.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(22)] // 2025_06_23_001
public class DropLegacyEngineData : Migration
{
    public override void Up()
    {
        Execute.Sql("ALTER TABLE AntivirusSettings DROP COLUMN LicensePath");
        Execute.Sql("ALTER TABLE AntivirusSettings DROP COLUMN LicenseId");
    }

    public override void Down()
    {
        Alter.Table("AntivirusSettings")
            .AddColumn("LicensePath")
            .AsString(10_000)
            .Nullable();
        Alter.Table("AntivirusSettings")
            .AddColumn("LicenseId")
            .AsInt32();
    }
}
