/*
 * Version 9 adds a nullable LastWebcamProtectionInstallTime date column to PrivacySettings, so
 * existing rows need no value; Down drops the column again.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(9, TransactionBehavior.Default)]
public class AddLastWebcamProtectionInstallTime : Migration
{
    public override void Up()
    {
        Alter.Table("PrivacySettings")
            .AddColumn("LastWebcamProtectionInstallTime")
            .AsDateTime().Nullable();
    }

    public override void Down()
    {
        Delete.Column("LastWebcamProtectionInstallTime")
            .FromTable("PrivacySettings");
    }
}
