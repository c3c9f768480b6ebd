/*
 * Changes a column's definition by rebuilding it: the column is renamed aside, a replacement with
 * the new definition is added under the original name, values are copied across with raw SQL, and
 * the renamed copy is dropped. The public methods fix the new definition to a boolean or a
 * 255-character string, either Nullable or NotNullable. Each Revert method restores the
 * NotNullable form that its partner replaced.
 */
using System;

using FluentMigrator;
using FluentMigrator.Builders.Alter.Table;

namespace TelleRen.Persistence.FluentMigrator.Migrating
{
    public static class MigrationExtensions
    {
        public static void AddBoolNullableColumn(this Migration migration, string tableName, string columnName)
        {
            migration.AlterColumn(
                tableName,
                columnName,
                column => column.AsBoolean().Nullable());
        }

        public static void AddStringNullableColumn(this Migration migration, string tableName, string columnName)
        {
            migration.AlterColumn(
                tableName,
                columnName,
                column => column.AsString(255).Nullable());
        }

        public static void RevertAddBoolNullableColumn(this Migration migration, string tableName, string columnName)
        {
            migration.AlterColumn(
                tableName,
                columnName,
                column => column.AsBoolean().NotNullable());
        }

        public static void RevertAddStringNullableColumn(this Migration migration, string tableName, string columnName)
        {
            migration.AlterColumn(
                tableName,
                columnName,
                column => column.AsString(255).NotNullable());
        }

        private static void AlterColumn(this Migration migration,
                                        string tableName,
                                        string columnName,
                                        Action<IAlterTableColumnAsTypeSyntax> defineColumnType)
        {
            // Renaming first frees the original name, so for a column "Status" the old data sits
            // in "StatusOld" while the new column is added.
            migration.Rename.Column(columnName).OnTable(tableName).To(columnName + "Old");
            defineColumnType(migration.Alter.Table(tableName).AddColumn(columnName));
            // This copy must run before the delete below, or the values would be lost with the
            // renamed column.
            migration.Execute.Sql($"UPDATE {tableName} SET {columnName} = {columnName}Old");
            migration.Delete.Column(columnName + "Old").FromTable(tableName);
        }
    }
}
