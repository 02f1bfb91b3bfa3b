using System;
using System.Text.RegularExpressions;
using System.Reflection;

namespace DatabaseLibrary.Dal
{
	/// <summary>
	/// The constructor is protected, so only subclasses create instances. CreateAlias also needs
	/// each subclass to have a public constructor taking one string.
	/// </summary>
	public class Table
	{
		#region | Properties |


        /// <summary>
        /// Der Schlüssel, mit dem diese Tabelle identifiziert wird
        /// </summary>
		public TableColumn PrimaryKey
		{
			get { return this.primaryKey; }
		}


        /// <summary>
        /// Auto-Inkrement?
        /// </summary>
        public bool AutoIncrement
        {
            get { return this.autoInc; }
        }


        /// <summary>
        /// Gibt eine Spalte zurück, die alle Spalten dieser Tabelle ("*") bezeichnet
        /// </summary>
		public TableColumn All
		{
			// Each call creates a new column tied to this instance, and so to its alias.
			get {return new TableColumn(this, "*");}
		}


        /// <summary>
        /// der Name der Tabelle
        /// </summary>
		public virtual string TableName
		{
			get { return this.tableName; }
		}


        /// <summary>
        /// Das Kürzel, welches man sich in seinem Code definiert, um weitere Instanzen der Tabelle 
        /// anzulegen und diese zu unterscheiden
        /// </summary>
		public virtual string Alias
		{
			get { return this.alias; }
		}

        /// <summary>
        /// Überschreibt das alias.
        /// </summary>
        /// <param name="Alias">Alias.</param>
		public void OverrideAlias(string Alias)
		{
			// Unlike the constructor, this runs no checks, so any string, including null or empty,
			// becomes the alias.
			this.alias = Alias;
		}
        
		#endregion

		#region | Members |


        /// <summary>
        /// Der Schlüssel, mit der diese Tabelle identifiziert wird
        /// </summary>
		protected TableColumn primaryKey;


        /// <summary>
        /// der Name der Tabelle
        /// </summary>
		protected readonly string tableName;


        /// <summary>
        /// Das Kürzel, welches man sich in seinem Code definiert, um weitere Instanzen der Tabelle anzulegen und diese zu unterscheiden
        /// </summary>
		protected string alias;


        /// <summary>
        /// Flag automatische Inkrementierung
        /// </summary>
        protected bool autoInc;
        

		#endregion

		#region | Constructors |
		protected Table(string tableName, string alias)
		{
			// A whitespace-only name is rejected, but an accepted name is stored untrimmed.
			if (tableName == null || tableName.Trim() == "")
			{
				throw new ArgumentException(Misc.Sprachtools2.Translate("tableName darf nicht NULL oder leer sein"), Misc.Sprachtools2.Translate("tableName"));
			}

			// Null means no alias and skips the checks below.
			if (alias != null)
			{
				if (alias.Trim() == "")
				{
					throw new ArgumentException(Misc.Sprachtools2.Translate("Alias darf nicht leer sein. Übergeben sie NULL oder einen gültigen Alias"), Misc.Sprachtools2.Translate("Alias"));
				}

				// A letter first, then letters, digits and underscores only: "1a", "_a" and "a-b"
				// are rejected, "a1" passes.
				if (!Regex.IsMatch(alias, @"^[a-zA-Z][a-zA-Z0-9_]*$"))
				{
					throw new ArgumentException(Misc.Sprachtools2.Translate("Alias darf keine Sonderzeichen enthalten."));
				}
			}

			this.tableName = tableName;
			this.alias = alias;
		}
		#endregion

		#region | Overrides |

		/// <summary>
		/// Returns the name, not the alias, so aliased copies of one table print alike.
		/// </summary>
		public override string ToString()
		{
			return this.TableName;
		}
        
		#endregion

		#region | Helper-Methods |


        /// <summary>
        /// Erstellt eine Kopie dieser Table-Instanz mit dem übergebenen Tabellenalias.
        /// Damit lässt sich diese Tabelle mehrfach in einem Join verwenden.
        /// Alternativ lassen sich auch die Werte tableName und alias der Instanz im Konstruktor festlegen.
        /// </summary>
        /// <param name="alias">der zu verwendende Tabellenalias. Es muss dasselbe angegebene werden wie in <see cref="Table.Alias"/></param>
        /// <returns></returns>
		public Table CreateAlias(string alias)
		{
            // Uses the runtime type, so the copy is the derived class rather than Table.
            Type type = this.GetType();

            try
			{
                return Activator.CreateInstance(type, new object[] { alias }) as Table;
            }
            catch (TargetInvocationException e)
			{
				// Unwraps the reflection wrapper so callers see the subclass constructor's own
				// exception, such as the ArgumentException for a bad alias.
				throw e.InnerException;
			}
		}
		#endregion
	}
}
