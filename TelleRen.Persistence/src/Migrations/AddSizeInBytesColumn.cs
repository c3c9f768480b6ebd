/*
 * Version 3 adds an Int64 SizeInBytes column to Threat and sets existing rows to 0; Down drops the
 * column.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(3, TransactionBehavior.Default)]
public class AddSizeInBytesColumn : Migration
{
    public override void Up()
    {
        Alter.Table("Threat")
            .AddColumn("SizeInBytes").AsInt64().SetExistingRowsTo(0L);
    }

    public override void Down()
    {
        Delete.Column("SizeInBytes")
            .FromTable("Threat");
    }
}
