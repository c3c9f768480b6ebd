/*
 * Version 6 creates the PrivacySettings table with a plain Int32 Id that has no Identity, so each
 * insert must supply the Id; Down drops the table.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(6, TransactionBehavior.Default)]
public class AddPrivacySettings : Migration
{
    public override void Up()
    {
        Create.Table("PrivacySettings")
            .WithColumn("Id").AsInt32().PrimaryKey()
            .WithColumn("IsWebcamProtectionEnabled").AsBoolean();
    }

    public override void Down()
    {
        Delete.Table("PrivacySettings");
    }
}
