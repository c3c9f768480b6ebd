/*
 * Version 32 makes three settings columns nullable, two booleans and one 255-character string,
 * through the rebuild helpers in MigrationExtensions; Down restores them as NotNullable.
 */
using TelleRen.Persistence.FluentMigrator.Migrating;
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(32)]
    public class AddNullableToProtections : Migration
    {
        public override void Up()
        {
            // This runs after version 31, which created this column as a plain boolean, because
            // the runner orders migrations by number.
            this.AddBoolNullableColumn("ScheduledScansSettings", "ShouldEnableScheduledScansOnStartUp");
            this.AddBoolNullableColumn("NetProtectionSettings", "ShouldStartNetProtectionOnStartUp");
            this.AddStringNullableColumn("AntivirusSettings", "RealtimeProtectionStatus");
        }

        public override void Down()
        {
            this.RevertAddBoolNullableColumn("ScheduledScansSettings", "ShouldEnableScheduledScansOnStartUp");
            this.RevertAddBoolNullableColumn("NetProtectionSettings", "ShouldStartNetProtectionOnStartUp");
            this.RevertAddStringNullableColumn("AntivirusSettings", "RealtimeProtectionStatus");
        }
    }
}
