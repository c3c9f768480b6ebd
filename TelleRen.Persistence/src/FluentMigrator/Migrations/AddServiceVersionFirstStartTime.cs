/*
 * Version 40 adds a nullable CurrentVersionFirstStartTime column to ServiceSettings; existing rows
 * keep null until a value is written, and Down deletes only this column.
 */
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(40)]
    public class AddServiceVersionFirstStartTime : Migration
    {
        public override void Up()
        {
            Alter.Table("ServiceSettings")
                 .AddColumn("CurrentVersionFirstStartTime")
                 .AsDateTime()
                 .Nullable();
        }

        public override void Down()
        {
            Delete.Column("CurrentVersionFirstStartTime")
                  .FromTable("ServiceSettings");
        }
    }
}
