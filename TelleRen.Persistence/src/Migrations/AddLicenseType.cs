/*
 * Adds CurrentLicenseType, a string of up to 255 characters, to AntivirusSettings as migration 25.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(25)] // 2025_09_10_001
public class AddLicenseType : Migration
{
    public override void Up()
    {
        // Existing rows get the literal "None" as their value.
        Alter.Table("AntivirusSettings")
            .AddColumn("CurrentLicenseType")
            .AsString(255)
            .WithDefaultValue("None");
    }

    public override void Down()
    {
        Delete.Column("CurrentLicenseType").FromTable("AntivirusSettings");
    }
}
