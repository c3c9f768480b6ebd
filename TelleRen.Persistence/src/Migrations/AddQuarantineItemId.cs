/*
 * Adds a nullable QuarantineItemId string column to Threat as migration 18, so existing threat
 * rows read null.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(18)] // 2025_06_02_001
public class AddQuarantineItemId : Migration
{
    public override void Up()
    {
        Alter.Table("Threat")
            .AddColumn("QuarantineItemId").AsString().Nullable();
    }

    public override void Down()
    {
        Delete.Column("QuarantineItemId").FromTable("Threat");
    }
}
