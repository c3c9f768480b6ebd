/*
 * Version 36 adds a nullable DelayedUntil timestamp to ScanSchedule, so existing rows need no
 * value; Down removes just that column and keeps the rest of the table.
 */
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(36)]
    public class AddScheduledScanDelayedUntil : Migration
    {
        public override void Up()
        {
            Alter.Table("ScanSchedule")
                  .AddColumn("DelayedUntil").AsDateTime().Nullable();
        }

        public override void Down()
        {
            Delete.Column("DelayedUntil")
                  .FromTable("ScanSchedule");
        }
    }
}
