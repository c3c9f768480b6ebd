/*
 * Version 2 of the schema adds a boolean FailedToStart column to Scan and sets it to false on
 * existing rows; Down drops the column.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(2, TransactionBehavior.Default)]
public class AddFailedToStart : Migration
{
    public override void Up()
    {
        Alter.Table("Scan")
            .AddColumn("FailedToStart").AsBoolean().SetExistingRowsTo(false);
    }

    public override void Down()
    {
        Delete.Column("FailedToStart")
            .FromTable("Scan");
    }
}
