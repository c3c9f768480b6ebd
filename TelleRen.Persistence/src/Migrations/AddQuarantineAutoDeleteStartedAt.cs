/*
 * Version 12 adds a nullable QuarantineAutoDeleteStartedAt date column to AntivirusSettings, so
 * existing settings rows hold null; Down removes the column.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(12, TransactionBehavior.Default)]
public class AddQuarantineAutoDeleteStartedAt : Migration
{
    public override void Up()
    {
        Alter.Table("AntivirusSettings")
            .AddColumn("QuarantineAutoDeleteStartedAt")
            .AsDateTime().Nullable();
    }

    public override void Down()
    {
        Delete.Column("QuarantineAutoDeleteStartedAt")
            .FromTable("AntivirusSettings");
    }
}
