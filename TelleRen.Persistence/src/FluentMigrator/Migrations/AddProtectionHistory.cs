/*
 * Version 37 creates ProtectionHistoryItem rows, each a Type and Payload string with a Time, keyed
 * by an Int64 identity, the only 64-bit key among these migrations; Down drops the table.
 */
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(37)]
    public class AddProtectionHistory : Migration
    {
        public override void Up()
        {
            Create.Table("ProtectionHistoryItem")
                  .WithColumn("Id").AsInt64().PrimaryKey().Identity()
                  .WithColumn("Type").AsString()
                  .WithColumn("Payload").AsString()
                  .WithColumn("Time").AsDateTime();
        }

        public override void Down()
        {
            Delete.Table("ProtectionHistoryItem");
        }
    }
}
