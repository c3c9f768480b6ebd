/*
 * Version 31 creates ScheduledScansSettings with one boolean start-up flag; version 32 later
 * rebuilds that flag as nullable, so rolling back below 32 first restores it as NotNullable.
 */
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(31)]
    public class AddScheduledScansSettingsTable : Migration
    {
        public override void Up()
        {
            Create.Table("ScheduledScansSettings")
                  .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                  .WithColumn("ShouldEnableScheduledScansOnStartUp").AsBoolean();
        }

        public override void Down()
        {
            Delete.Table("ScheduledScansSettings");
        }
    }
}
