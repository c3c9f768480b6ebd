/*
 * Adds nullable EnabledAt and LastTimeScheduled timestamps to ScanSchedule as migration 14, and
 * Down removes both in one step.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(14)] // 2025_01_15_002
public class AddEnabledAtAndLastTimeScheduledTo : Migration
{
    public override void Up()
    {
        // Both are nullable, so existing schedule rows need no value.
        Alter.Table("ScanSchedule")
            .AddColumn("EnabledAt").AsDateTime().Nullable()
            .AddColumn("LastTimeScheduled").AsDateTime().Nullable();
    }

    public override void Down()
    {
        Delete.Column("EnabledAt").Column("LastTimeScheduled").FromTable("ScanSchedule");
    }
}
