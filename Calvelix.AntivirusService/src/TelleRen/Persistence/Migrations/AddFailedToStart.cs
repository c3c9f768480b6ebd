/*
 * Adds a boolean failed-to-start flag to the scheduled scans table as schema version 2, and
 * rollback drops it.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations
{
    [Migration(2)]
    public class AddFailedToStart : Migration
    {
        public override void Up()
        {
            // Schedules saved before this version start out marked as not failed.
            Alter.Table(Tables.ScheduledScans)
                .AddColumn(Columns.ScheduledScans.FailedToStart)
                .AsBoolean()
                .SetExistingRowsTo(false);
        }

        public override void Down()
        {
            Delete.Column(Columns.ScheduledScans.FailedToStart).FromTable(Tables.ScheduledScans);
        }
    }
}
