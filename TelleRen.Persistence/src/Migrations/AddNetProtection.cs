/*
 * Creates NetProtectionSettings as migration 24.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(24)] // 2025_09_08_001
public class AddNetProtection : Migration
{
    public override void Up()
    {
        // Id is a primary key without Identity, so each insert must supply it; SnoozeInfo is
        // dropped again by migration 26.
        Create.Table("NetProtectionSettings")
            .WithColumn("Id").AsInt32().PrimaryKey()
            .WithColumn("ShouldStartNetProtectionOnStartUp").AsBoolean()
            .WithColumn("SnoozeInfo").AsString(10_000).Nullable();
    }

    public override void Down()
    {
        Delete.Table("NetProtectionSettings");
    }
}
