/*
 * Version 5 creates the trusted apps table, with one application path and one status per row, and
 * rollback drops the whole table with its rows.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations
{
    [Migration(5)]
    public class AddTrustedAppTable : Migration
    {
        public override void Up()
        {
            // The database generates Id, while path and status must be supplied, at up to 1024 and
            // 256 characters.
            Create.Table(Tables.TrustedApps)
                .WithColumn(Columns.TrustedApps.Id)
                .AsInt32()
                .PrimaryKey()
                .Identity()
                .WithColumn(Columns.TrustedApps.AppPath)
                .AsString(1024)
                .NotNullable()
                .WithColumn(Columns.TrustedApps.Status)
                .AsString(256)
                .NotNullable();
        }

        public override void Down()
        {
            Delete.Table(Tables.TrustedApps);
        }
    }
}
