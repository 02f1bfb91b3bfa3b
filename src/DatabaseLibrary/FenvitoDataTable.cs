using System;
using System.Collections;
using System.Data;

namespace DatabaseLibrary
{
	/// <summary>
	/// Ein Abfrageergebnis im Speicher. Jede Zeile hält die Spalten des Readers, die Hilfsspalten
	/// und an ObjektIndex einen Platz für das Objekt, das der foreach über die Tabelle liefert.
	/// </summary>
	public class FenvitoDataTable : IEnumerable
	{
		private class Row
		{
			public object[] Values;
			public bool Modified;
			public bool New;
		}

		/// <summary>
		/// The row objects; a FenvitoDataRow finds its row again here with IndexOf.
		/// </summary>
		public readonly ArrayList table = new ArrayList();

		/// <summary>
		/// Moves on every insert and delete.
		/// </summary>
		public int ref_count;

		private readonly ColumnDescriptor[] columns;
		private readonly int fieldCount;

		public FenvitoDataTable(IDataReader reader, params string[] auxColumns)
		{
			fieldCount = reader.FieldCount;
			columns = new ColumnDescriptor[fieldCount + auxColumns.Length];
			for (int i = 0; i < fieldCount; i++)
				columns[i] = new ColumnDescriptor(reader.GetName(i), reader.GetDataTypeName(i));
			for (int i = 0; i < auxColumns.Length; i++)
				columns[fieldCount + i] = new ColumnDescriptor(auxColumns[i]);

			while (reader.Read())
			{
				Row row = new Row { Values = new object[columns.Length + 1] };
				object[] values = new object[fieldCount];
				reader.GetValues(values);
				values.CopyTo(row.Values, 0);
				table.Add(row);
			}
		}

		public object this[int row, int col]
		{
			get { return ((Row)table[row]).Values[col]; }
			set
			{
				Row r = (Row)table[row];
				r.Values[col] = value;
				r.Modified = true;
			}
		}

		public int GetOrdinal(string name)
		{
			string lcName = name.ToLower();
			for (int i = 0; i < columns.Length; i++)
				if (columns[i].lcName == lcName)
					return i;
			throw new IndexOutOfRangeException(Misc.Sprachtools2.Translate("Die Spalte [{0}] gibt es nicht.", name));
		}

		/// <summary>
		/// Hängt eine neue, leere Zeile an; sie ist neu bis SetRowUnmodified.
		/// </summary>
		public FenvitoDataRow AddRow()
		{
			Row row = new Row { Values = new object[columns.Length + 1], New = true };
			table.Add(row);
			ref_count++;
			return new FenvitoDataRow(this, row);
		}

		public void DeleteRow(int row)
		{
			table.RemoveAt(row);
			ref_count++;
		}

		public bool IsRowModified(int row)		{ return ((Row)table[row]).Modified; }
		public bool IsNew(int row)				{ return ((Row)table[row]).New; }
		public void SetRowUnmodified(int row)	{ Row r = (Row)table[row]; r.Modified = false; r.New = false; }

		public int FieldCount					{ get { return fieldCount; } }
		public int AuxFieldCount				{ get { return columns.Length - fieldCount; } }
		public int RowCount						{ get { return table.Count; } }

		/// <summary>
		/// foreach über die Tabelle liefert die Objekte an ObjektIndex.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new FenvitoEnumerator(this);
		}
	}
}
