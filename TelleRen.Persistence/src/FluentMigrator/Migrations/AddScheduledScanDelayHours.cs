using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    /// <summary>
    /// Migration 42 adds the nullable columns that ScheduledScanRepository.UpdateScheduleDetails
    /// reads and writes for a delayed schedule.
    /// </summary>
    [Migration(42)]
    public class AddScheduledScanDelayHours : Migration
    {
        public override void Up()
        {
            Alter.Table("ScanSchedule")
                 .AddColumn("DelayHours").AsInt32().Nullable()
                 .AddColumn("OriginalHour").AsInt32().Nullable()
                 .AddColumn("OriginalMinute").AsInt32().Nullable();
        }

        public override void Down()
        {
            Delete.Column("DelayHours").Column("OriginalHour").Column("OriginalMinute")
                  .FromTable("ScanSchedule");
        }
    }
}
