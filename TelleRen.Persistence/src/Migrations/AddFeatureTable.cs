/*
 * Creates the Feature table as migration 21, keyed by Name with an IsEnabled flag, so each feature
 * name has at most one row.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(21)] // 2025_06_19_001
public class AddFeatureTable : Migration
{
    public override void Up()
    {
        Create.Table("Feature")
            .WithColumn("Name").AsString().PrimaryKey()
            .WithColumn("IsEnabled").AsBoolean();
    }

    public override void Down()
    {
        Delete.Table("Feature");
    }
}
