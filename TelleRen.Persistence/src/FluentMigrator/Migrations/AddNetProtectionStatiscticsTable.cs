/*
 * Version 38 creates the NetProtectionStatistics table with an identity key and an Int32
 * TotalMaliciousWebsitesBlocked counter; Down drops the table and any counts in it.
 */
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(38)]
    public class AddNetProtectionStatiscticsTable : Migration
    {
        public override void Up()
        {
            Create.Table("NetProtectionStatistics")
                  .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                  .WithColumn("TotalMaliciousWebsitesBlocked").AsInt32();
        }

        public override void Down()
        {
            Delete.Table("NetProtectionStatistics");
        }
    }
}
