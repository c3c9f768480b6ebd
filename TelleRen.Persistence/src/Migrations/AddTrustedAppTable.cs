/*
 * Version 5 creates TrustedApp with an identity Int32 key and required FilePath (1024) and Name
 * (256) strings; Down drops the table.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(5, TransactionBehavior.Default)]
public class AddTrustedAppTable : Migration
{
    public override void Up()
    {
        Create.Table("TrustedApp")
            .WithColumn("Id").AsInt32().PrimaryKey().Identity()
            .WithColumn("FilePath").AsString(1024).NotNullable()
            .WithColumn("Name").AsString(256).NotNullable();
    }

    public override void Down()
    {
        Delete.Table("TrustedApp");
    }
}
