/*
 * Version 1 creates the base tables for antivirus settings, exclusions, scans, scan schedules and
 * threats, and Down drops all five. No foreign keys are declared, so links such as Threat.ScanId
 * and Scan.ScheduleId are plain integer columns that the database does not enforce.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(1, TransactionBehavior.Default)]
public class InitialMigration : Migration
{
    public override void Up()
    {
        Create.Table("AntivirusSettings")
            .WithColumn("Id").AsInt32().PrimaryKey().Identity()
            .WithColumn("LicenseId").AsInt32()
            .WithColumn("LicensePath").AsString(8000).Nullable()
            .WithColumn("SubscriptionValidUntil").AsDateTime().Nullable()
            .WithColumn("RealtimeProtectionStatus").AsString(255)
            .WithColumn("LastUpdateDate").AsDateTime().Nullable()
            .WithColumn("SnoozeInfo").AsString(10000).Nullable()
            .WithColumn("QuickScanPaths").AsString(10000).Nullable();
    
        // Exclusion uses FilePath itself as its primary key, so each path can appear only once and
        // a second insert of the same path fails.
        Create.Table("Exclusion")
            .WithColumn("FilePath").AsString(8000).PrimaryKey()
            .WithColumn("FileName").AsString(8000).Nullable();

        // ScheduleId is nullable, so a scan row need not refer to a schedule; migration 2 later
        // adds FailedToStart to this table.
        Create.Table("Scan")
            .WithColumn("Id").AsInt32().PrimaryKey().Identity()
            .WithColumn("ScheduleId").AsInt32().Nullable()
            .WithColumn("Type").AsString(255)
            .WithColumn("StartDate").AsDateTime()
            .WithColumn("EndDate").AsDateTime().Nullable()
            .WithColumn("FilesScanned").AsInt32()
            .WithColumn("WasAborted").AsBoolean();

        // Days is kept in one 8000-character string column rather than in a child table.
        Create.Table("ScanSchedule")
            .WithColumn("Id").AsInt32().PrimaryKey().Identity()
            .WithColumn("Type").AsString(255)
            .WithColumn("Days").AsString(8000)
            .WithColumn("Hour").AsInt32()
            .WithColumn("Minute").AsInt32();
    
        // ScanId is nullable, so a threat row need not belong to a scan; migration 4 indexes this
        // column and migration 3 adds SizeInBytes.
        Create.Table("Threat")
            .WithColumn("Id").AsInt32().PrimaryKey().Identity()
            .WithColumn("ScanId").AsInt32().Nullable()
            .WithColumn("FoundDate").AsDateTime()
            .WithColumn("Name").AsString(8000).Nullable()
            .WithColumn("Path").AsString(8000).Nullable()
            .WithColumn("Type").AsString(8000).Nullable()
            .WithColumn("Status").AsString(255)
            .WithColumn("IsMarkedForDeletion").AsBoolean()
            .WithColumn("QuarantinePath").AsString(8000).Nullable();
    }

    public override void Down()
    {
        // Down drops every table that Up created, along with all of their rows.
        Delete.Table("AntivirusSettings");
        Delete.Table("Exclusion");
        Delete.Table("Scan");
        Delete.Table("ScanSchedule");
        Delete.Table("Threat");
    }
}
