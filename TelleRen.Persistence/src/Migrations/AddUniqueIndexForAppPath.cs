/*
 * Version 8 adds a unique index on TrustedApp.AppPath with raw SQL; COLLATE NOCASE makes paths
 * that differ only in letter case count as duplicates.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(8, TransactionBehavior.Default)]
public class AddUniqueIndexForAppPath : Migration
{
    public override void Up()
    {
        Execute.Sql("CREATE UNIQUE INDEX TrustedApp_AppPath_UniqueConstraint ON TrustedApp(AppPath COLLATE NOCASE);");
    }

    public override void Down()
    {
        Delete.Index("TrustedApp_AppPath_UniqueConstraint")
            .OnTable("TrustedApp");
    }
}
