/*
 * Version 11 renames the webcam startup column on PrivacySettings and adds
 * IsWebcamProtectionFeatureDisabled as a non-null boolean that defaults to false.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(11, TransactionBehavior.Default)]
public class AddIsFeatureEnabledAndRename : Migration
{
    public override void Up()
    {
        // The old name here is the one that migration 10 gave this column, so this step only works
        // on a schema at version 10.
        Rename.Column("ShouldEnableWebcamProtectionOnStartup")
            .OnTable("PrivacySettings")
            .To("ShouldStartWebcamProtectionOnStartup");

        Alter.Table("PrivacySettings")
            .AddColumn("IsWebcamProtectionFeatureDisabled")
            .AsBoolean().NotNullable().WithDefaultValue(false);
    }

    public override void Down()
    {
        // Down reverses both steps and leaves the column under the name that version 10 gave it.
        Rename.Column("ShouldStartWebcamProtectionOnStartup")
            .OnTable("PrivacySettings")
            .To("ShouldEnableWebcamProtectionOnStartup");

        Delete.Column("IsWebcamProtectionFeatureDisabled")
            .FromTable("PrivacySettings");
    }
}
