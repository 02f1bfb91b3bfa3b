/*
 * Describes a database table by name, optional alias and primary key column, and checks both names
 * on construction. CreateAlias builds another instance of the same concrete subclass through
 * reflection, handing the alias to its constructor.
 */
using System;
using System.Text.RegularExpressions;
using Fenvito.Globalization;

namespace Fenvito.Dal
{
	public class Table {

		protected readonly string tableName;
		protected string alias;
		protected TableColumn primaryKey;

		public TableColumn PrimaryKey {
			get {
				return primaryKey;
			}
		}

		/// <summary>
		/// A new TableColumn for "*" is built on each read.
		/// </summary>
		public TableColumn All {
			get {
				return new TableColumn(this, "*");
			}
		}

		public virtual string TableName {
			get {
				return tableName;
			}
		}

		public virtual string Alias {
			get {
				return alias;
			}
		}

		protected Table(string tableName, string alias)
		{
			if (tableName == null || tableName.Trim() == "") {
				throw new ArgumentException(Sprachtools2.Translate("tableName darf nicht NULL oder leer sein"), Sprachtools2.Translate("tableName"));
			}
			if (alias != null) {
				if (alias.Trim() == "") {
					throw new ArgumentException(Sprachtools2.Translate("Alias darf nicht leer sein. Übergeben sie NULL oder einen gültigen Alias"), Sprachtools2.Translate("Alias"));
				}
				// Rejects an alias whose first character is not an ASCII letter, so "1t" or "_t"
				// throws while "t1" passes.
				if (Regex.IsMatch(alias, "^[^a-zA-Z]{1}[^a-zA-Z0-9_]*")) {
					throw new ArgumentException(Sprachtools2.Translate("Alias darf keine Sonderzeichen enthalten."));
				}
			}

			this.tableName = tableName;
			this.alias = alias;
		}

		public override string ToString()
		{
			return TableName;
		}

		public Table CreateAlias(string alias)
		{
			Type tableClass = this.GetType();
			Table table;

			try {
				// The subclass needs a public constructor that takes only the alias, or Activator
				// throws. The wrapped exception is unwrapped so callers see the constructor's own
				// error.
				table = Activator.CreateInstance(tableClass, new object[] {alias}) as Table;
			} catch (System.Reflection.TargetInvocationException e) {
				throw e.InnerException;
			}

			return table;
		}

	}
}
