/*
 * Adds a nullable CultureName column of up to 64 characters to AntivirusSettings as migration 28,
 * and Down drops it again.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(28)] // 2025_09_15_002
public class AddCultureName : Migration
{
    public override void Up()
    {
        Alter.Table("AntivirusSettings")
            .AddColumn("CultureName")
            .AsString(64).Nullable();
    }

    public override void Down()
    {
        Delete.Column("CultureName").FromTable("AntivirusSettings");
    }
}
