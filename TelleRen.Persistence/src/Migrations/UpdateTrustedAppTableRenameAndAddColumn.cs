/*
 * Version 7 renames TrustedApp.FilePath to AppPath and adds an IconPath string (1024) that is set
 * to an empty string on existing rows.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(7, TransactionBehavior.Default)]
public class UpdateTrustedAppTableRenameAndAddColumn : Migration
{
    public override void Up()
    {
        Rename.Column("FilePath")
            .OnTable("TrustedApp")
            .To("AppPath");

        Alter.Table("TrustedApp")
            .AddColumn("IconPath")
            .AsString(1024)
            .SetExistingRowsTo(string.Empty);
    }

    public override void Down()
    {
        // Down restores the FilePath name and drops IconPath, which discards any icon paths saved
        // since the upgrade.
        Rename.Column("AppPath")
            .OnTable("TrustedApp")
            .To("FilePath");

        Delete.Column("IconPath").FromTable("TrustedApp");
    }
}
