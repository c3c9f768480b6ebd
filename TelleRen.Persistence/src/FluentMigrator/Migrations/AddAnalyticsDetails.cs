/*
 * Version 41 creates the AnalyticsDetails table, an identity key plus a nullable timestamp for
 * when a protection history item count was sent; Down drops the table.
 */
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(41)]
    public class AddAnalyticsDetails : Migration
    {
        public override void Up()
        {
            Create.Table("AnalyticsDetails")
                .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                .WithColumn("ProtectionHistoryItemCountSentAtDate").AsDateTime().Nullable();
        }

        public override void Down()
        {
            Delete.Table("AnalyticsDetails");
        }
    }
}
