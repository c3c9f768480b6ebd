/*
 * Version 1 builds the starting schema of five tables: scans with progress and results, name-value
 * settings, scheduled scans, scan targets and found threats. Tables refer to each other only
 * through plain integer id columns with no foreign keys, so the database does not check those
 * links. Later migrations reach these tables through shared name constants, which must keep
 * matching the literal names used here.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations
{
    [Migration(1)]
    public class InitialMigration : Migration
    {
        public override void Up()
        {
            Create.Table("ThreatScans")
                .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                .WithColumn("Progress").AsInt32()
                .WithColumn("CurrentTestedFile").AsString(8000).Nullable()
                .WithColumn("BeginDateTime").AsDateTime().Nullable()
                .WithColumn("Status").AsString(255)
                .WithColumn("EndDateTime").AsDateTime().Nullable()
                .WithColumn("Error").AsString(10000).Nullable()
                .WithColumn("ResultJson").AsString(10000).Nullable();

            // Name is the primary key, so each setting name can be stored only once.
            Create.Table("Settings")
                .WithColumn("Name").AsString(8000).PrimaryKey()
                .WithColumn("Value").AsString(8000).Nullable();

            Create.Table("ScheduledScans")
                .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                .WithColumn("DayOfWeek").AsInt32().Nullable()
                .WithColumn("Type").AsString(255)
                .WithColumn("StartDateTime").AsDateTime()
                .WithColumn("LastRunDateTime").AsDateTime().Nullable()
                .WithColumn("Frequency").AsInt32()
                .WithColumn("IsEnabled").AsBoolean();

            // ScheduledScanId is an ordinary integer, so nothing here stops it from naming a
            // schedule that does not exist.
            Create.Table("ScanTargets")
                .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                .WithColumn("Type").AsString(255)
                .WithColumn("Path").AsString(8000)
                .WithColumn("ScheduledScanId").AsInt32()
                .WithColumn("Position").AsInt32();

            // ThreatScanId is nullable, so a threat row can exist without a scan, and migration 4
            // later indexes this column.
            Create.Table("Threats")
                .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                .WithColumn("ThreatScanId").AsInt32().Nullable()
                .WithColumn("DateTime").AsDateTime()
                .WithColumn("Location").AsString(8000).Nullable()
                .WithColumn("AdditionalInfoJson").AsString(8000).Nullable()
                .WithColumn("Type").AsString(8000).Nullable()
                .WithColumn("ThreatName").AsString(255)
                .WithColumn("IsArchived").AsBoolean()
                .WithColumn("FilePath").AsString(8000).Nullable();
        }

        public override void Down()
        {
            // No foreign keys link these tables, so the order of the drops does not matter.
            Delete.Table("ThreatScans");
            Delete.Table("Settings");
            Delete.Table("ScheduledScans");
            Delete.Table("ScanTargets");
            Delete.Table("Threats");
        }
    }
}
