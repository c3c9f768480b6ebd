/*
 * Version 27 creates WebExclusion, holding nullable Url, Domain and Type strings of up to 8000
 * characters; Down drops the table and its constraint with it.
 */
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(27)]
    public class AddWebExclusions : Migration
    {
        public override void Up()
        {
            Create.Table("WebExclusion")
                .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                .WithColumn("Url").AsString(8000).Nullable()
                .WithColumn("Domain").AsString(8000).Nullable()
                .WithColumn("Type").AsString(8000).Nullable();

            // Only the Url and Type pair must be unique, so one Url may appear once per Type.
            Create.UniqueConstraint("UC_Exlusion")
                .OnTable("WebExclusion")
                .Columns("Url", "Type");
        }

        public override void Down()
        {
            Delete.Table("WebExclusion");
        }
    }
}
