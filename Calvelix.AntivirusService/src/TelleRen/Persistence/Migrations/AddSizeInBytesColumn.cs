/*
 * Schema version 3 adds a 64-bit size column to the threats table, and rollback removes it.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations
{
    [Migration(3)]
    public class AddSizeInBytesColumn : Migration
    {
        public override void Up()
        {
            // Int64 holds sizes past 2 GB, and threats stored before this version read as 0.
            Alter.Table(Tables.Threats)
                .AddColumn(Columns.Threats.SizeInBytes)
                .AsInt64()
                .SetExistingRowsTo(0L);
        }

        public override void Down()
        {
            Delete.Column(Columns.Threats.SizeInBytes).FromTable(Tables.Threats);
        }
    }
}
