/*
 * Adds a nullable Sha256 string column to Threat as migration 19, so existing threat rows read
 * null until it is set.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(19)] // 2025_06_06_001
public class AddShaCodeToThreat : Migration
{
    public override void Up()
    {
        Alter.Table("Threat")
            .AddColumn("Sha256")
            .AsString()
            .Nullable();
    }

    public override void Down()
    {
        Delete.Column("Sha256").FromTable("Threat");
    }
}
