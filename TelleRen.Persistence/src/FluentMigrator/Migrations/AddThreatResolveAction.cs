/*
 * Version 39 adds a ResolveAction string to Threat; its default of "None" fills rows that already
 * exist and inserts that omit it. Down removes the column.
 */
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(39)]
    public class AddThreatResolveAction : Migration
    {
        public override void Up()
        {
            Alter.Table("Threat")
                 .AddColumn("ResolveAction")
                 .AsString()
                 .WithDefaultValue("None");
        }

        public override void Down()
        {
            Delete.Column("ResolveAction")
                  .FromTable("Threat");
        }
    }
}
