/*
 * Represents one column of a Table as an Expression and gives it two spellings of its name. The
 * qualified form joins the table's Alias, or its TableName when no alias is set, with a dot, and
 * serves as the expression text. The alias form joins alias and column with an underscore, or is
 * just the column name when there is no alias.
 */
namespace DatabaseLibrary.Dal
{
    public sealed class TableColumn : Expression
    {
        private readonly Table table;
        private readonly string columnname;

        public TableColumn(Table table, string columnname)
        {
            this.table = table;
            this.columnname = columnname;
        }

        public Table Table
        {
            get { return this.table; }
        }

        public string ColumnName
        {
            get { return this.columnname; }
        }

        /// <summary>
        /// Name of the column i.e. "tablename"."columnname"
        /// </summary>
        public string QualifiedName
        {
            // With table alias "o" and column "id" this gives "o.id"; without an alias the table
            // name is used instead. Neither part is quoted here.
            get { return (this.Table.Alias ?? this.Table.TableName) + '.' + this.ColumnName; }
        }

        /// <summary>
        /// Name of the column i.e. tablename_columnname when alias is available else columnname
        /// </summary>
        public string Alias
        {
            get
            {
                // With table alias "o" and column "id" this returns "o_id".
                if (table.Alias != null)
                {
                    return table.Alias + '_' + ColumnName;
                }
                else
                    return ColumnName;
            }
        }

        /// <summary>
        /// Returns the underscore alias, not the dotted name, so ToString and ExpressionString
        /// differ whenever the table has an alias.
        /// </summary>
        public override string ToString()
        {
            return this.Alias;
        }

        public override string ExpressionString
        {
            get { return this.QualifiedName; }
        }
    }
}
