/*
 * Creates ServiceSettings as migration 13 with an auto-numbered Id, an IsNewService flag and a
 * nullable InitialServiceVersion of up to 255 characters.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(13)] // 2025_01_15_001
public class AddServiceSettingsTable : Migration
{
    public override void Up()
    {
        Create.Table("ServiceSettings")
            .WithColumn("Id").AsInt32().PrimaryKey().Identity()
            .WithColumn("IsNewService").AsBoolean()
            .WithColumn("InitialServiceVersion").AsString(255).Nullable();
    }

    public override void Down()
    {
        Delete.Table("ServiceSettings");
    }
}
