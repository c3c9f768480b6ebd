/*
 * Version 10 renames PrivacySettings.IsWebcamProtectionEnabled to
 * ShouldEnableWebcamProtectionOnStartup and keeps the stored values; migration 11 renames it
 * again, and Down restores the earlier name.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(10, TransactionBehavior.Default)]
public class RenameIsWebcamProtectionEnabledColumn : Migration
{
    public override void Up()
    {
        Rename.Column("IsWebcamProtectionEnabled")
            .OnTable("PrivacySettings")
            .To("ShouldEnableWebcamProtectionOnStartup");
    }

    public override void Down()
    {
        Rename.Column("ShouldEnableWebcamProtectionOnStartup")
            .OnTable("PrivacySettings")
            .To("IsWebcamProtectionEnabled");
    }
}
