/*
 * Row view over a FenvitoDataTable that keeps the row object rather than a fixed position. Its
 * cached index is re-found with IndexOf whenever the table's ref_count differs from the copy taken
 * at the last lookup, so reads, writes and the row-state calls follow the row as the table
 * changes.
 */
using System;

namespace DatabaseLibrary {
	public class FenvitoDataRow : DataRecordEx {
		private FenvitoDataTable table;
		public FenvitoDataTable Table {
			get { return table; }
		}
		private object rowRef;
		private int cursor;
		private int ref_count;
		public FenvitoDataRow( FenvitoDataTable table, object rowRef ) {
			this.rowRef = rowRef;
			this.table = table;
			cursor = table.table.IndexOf( rowRef );
			ref_count = table.ref_count;
		}

		#region DataRecord overrides
		public override object this[ int i ] {
			get {
				if( table.ref_count != ref_count ) {
					cursor = table.table.IndexOf( rowRef );
					ref_count = table.ref_count;
				}
				// A row no longer in the table reads as null and, in the setter, ignores writes.
				if( cursor == -1 ) return null;
				return table[cursor,i];
			}
			set {
				if( table.ref_count != ref_count ) {
					cursor = table.table.IndexOf( rowRef );
					ref_count = table.ref_count;
				}
				if( cursor != -1 ) table[cursor,i] = value;
			}
		}
		public override object this[string name] {
			get {
				return this[ table.GetOrdinal( name ) ];
			}
			set {
				this[ table.GetOrdinal( name ) ] = value;
			}
		}
		public override int GetOrdinal( string name ) { return table.GetOrdinal( name ); }
		#endregion

		public int Cursor { 
			get {
				if( table.ref_count != ref_count ) {
					cursor = table.table.IndexOf( rowRef );
					ref_count = table.ref_count;
				}
				return cursor;
			}
		}
		public void Delete() {
			table.DeleteRow( Cursor );
			// Marks the row as gone until a later ref_count change triggers a fresh lookup.
			cursor = -1;
		}
		public bool IsModified {
			get { return table.IsRowModified( Cursor ); }
		}
		public void SetRowUnmodified() {
			table.SetRowUnmodified( Cursor );
		}
		public bool IsNew {
			get { return table.IsNew( Cursor ); }
		}
		public override int FieldCount {
			get { return table.FieldCount; }
		}
		public int AuxFieldCount {
			get { return table.AuxFieldCount; }
		}
		/// <summary>
		/// Position just past the regular and auxiliary fields, e.g. 5 fields and 2 auxiliary give
		/// 7.
		/// </summary>
		public int ObjektIndex { 
			get { return FieldCount + AuxFieldCount; }
		}
	}
}
