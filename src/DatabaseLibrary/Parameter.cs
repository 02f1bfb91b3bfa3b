/*
 * Wraps a value in an OdbcParameter whose ODBC type is picked from the value's runtime type, or
 * given explicitly by the caller. The type tests in the two-argument constructor run in order, and
 * the first match wins. Anything unmatched goes to the OdbcParameter constructor that infers the
 * type itself. DBValue carries a string that ToString returns unchanged, and DBDefaultValue is a
 * single shared instance whose text is DEFAULT.
 */
using System;
using System.Data.Odbc;

using DatabaseLibrary.Dal;

namespace DatabaseLibrary
{
	
	/// <summary>
	/// Diese Klasse repräsentiert Datenbankparameter
	/// </summary>
	public class Parameter {


		public OdbcParameter odbcparm;

		public Parameter(TableColumn column, object value) : this(column.ColumnName, value)
		{
		}


		public Parameter(string Name, object Value) {

			if((Value is int) || (Value is short) || (Value is sbyte)) {

				odbcparm = new OdbcParameter(Name, OdbcType.Int);
				odbcparm.Value = Value;

			} else if((Value is uint) || (Value is ushort) || (Value is byte)) { // sicher ist sicher

				// diese Zahl ist grösser als das max. Int
				if(Convert.ToUInt32(Value) > 0x7fffffff) {
					// Only uint can exceed 0x7fffffff: 3000000000u goes out as BigInt, while
					// 70000u, and every byte or ushort, goes out as Int.
					odbcparm = new OdbcParameter(Name, OdbcType.BigInt);
				} else {
					odbcparm = new OdbcParameter(Name, OdbcType.Int);
				}

				odbcparm.Value = Value;

			} else if(Value is long) {

				odbcparm = new OdbcParameter(Name, OdbcType.BigInt);
				odbcparm.Value = Value;

			} else if(Value is bool) {

				// A bool is sent as TinyInt holding 1 for true and 0 for false.
				odbcparm = new OdbcParameter(Name, OdbcType.TinyInt);
				odbcparm.Value = Convert.ToInt32(Value);

			} else if(Value is Enum) {

				// An Enum value is converted to its integer value, not its name.
				odbcparm = new OdbcParameter(Name, OdbcType.Int);
				odbcparm.Value = Convert.ToInt32(Value);

			} else if(Value is double) {

				odbcparm = new OdbcParameter(Name, OdbcType.Double);
				odbcparm.Value = Value;

			} else if(Value is float) {

				odbcparm = new OdbcParameter(Name, OdbcType.Real);
				odbcparm.Value = Value;

			} else if(Value is decimal) {

				odbcparm = new OdbcParameter(Name, OdbcType.Decimal);
				odbcparm.Value = Value;

			} else if(Value is byte[]) {

				odbcparm = new OdbcParameter(Name, OdbcType.Binary);
				odbcparm.Value = Value;

			} else if(Value is DateTime) {

				odbcparm = new OdbcParameter(Name, OdbcType.DateTime);
				odbcparm.Value = Value;

			} else if(Value is FenvitoDate) { 

				// A FenvitoDate is unwrapped to its Date, so the driver receives a plain DateTime.
				DateTime date = (Value as FenvitoDate).Date;

				odbcparm = new OdbcParameter(Name, OdbcType.DateTime);
				odbcparm.Value = date;

			} else {

				// Null becomes DBNull.Value, and a row object is replaced by its ID, so a row is
				// sent as its key.
				if(Value == null) {
					Value = DBNull.Value;
				} else if(Value is IDatabaseRow) {
					Value = ((IDatabaseRow)Value).ID;
				}

				odbcparm = new OdbcParameter(Name, Value);
			}
		}

		public Parameter(string Name, object Value, OdbcType Type) {
			odbcparm = new OdbcParameter(Name, Type);
			// The explicit type is kept even for null, which is sent as DBNull.Value.
			if(Value == null) {
				odbcparm.Value = DBNull.Value;
			} else {
				odbcparm.Value = Value;
			}
		}

		public Parameter(string Name, object Value, OdbcType Type, bool Raw) : this(Name, Value, Type) {
			// When Raw is false, IsNullable stays at its default.
			if(Raw) odbcparm.IsNullable = true;
		}
	}

	/// <summary>
	/// Man benutzt diese Klasse, wenn man Strings übergeben will, die nicht geESCAPEd werden sollen, um sie den Controls zuzuweisen
	/// </summary>
	public class DBValue {

		private readonly string value;

		public DBValue(string Value) {
			this.value = Value;
		}

		public override string ToString () {
			return value;
		}
	}

	public class DBDefaultValue {

		public static readonly DBDefaultValue Value;

		static DBDefaultValue() {
			Value = new DBDefaultValue();
		}

		public override string ToString() {
			return "DEFAULT";
		}
	}
}
