using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace DatabaseLibrary
{
	/// <summary>
	/// Wandelt Werte in SQL-Text um und hält die Kulturen, in denen die Datenbank Datum und Zahl schreibt.
	/// </summary>
	public static class DbTools
	{
		public static readonly CultureInfo CI_de_DE = new CultureInfo("de-DE");
		public static readonly CultureInfo CI_en_US = new CultureInfo("en-US");
		public static readonly CultureInfo CI_es_CO = new CultureInfo("es-CO");

		public static decimal ToDecimal(object obj)
		{
			return Convert.ToDecimal(obj, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Escapes a text for a quoted SQL literal, as mysql_real_escape_string does.
		/// </summary>
		public static string Escape(string str)
		{
			StringBuilder sb = new StringBuilder(str.Length + 8);
			foreach (char c in str)
			{
				switch (c)
				{
					case '\0': sb.Append("\\0"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\x1a': sb.Append("\\Z"); break;
					case '\\':
					case '\'':
					case '"': sb.Append('\\').Append(c); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Der Wert als SQL-Literal: NULL, Texte in Hochkommas, Zahlen invariant, Datum als 'yyyy-MM-dd HH:mm:ss'.
		/// </summary>
		public static string ValueToDBValue(object value)
		{
			if (value == null || value is DBNull) return "NULL";
			if (value is string) return "'" + Escape((string)value) + "'";
			if (value is bool) return (bool)value ? "1" : "0";
			if (value is Enum) return Convert.ToInt32(value).ToString();
			if (value is DateTime) return "'" + DB_Connection.DateTimeToDBString((DateTime)value) + "'";
			if (value is FenvitoDate) return ValueToDBValue(((FenvitoDate)value).Date);
			if (value is byte[]) return "X'" + MySQL.MySQL_Command.Hex_String((byte[])value) + "'";
			if (value is Dal.Expression) return ((Dal.Expression)value).ExpressionString;
			if (value is IDatabaseRow) return ((IDatabaseRow)value).ID.ToString();
			if (value is DBValue || value is DBDefaultValue) return value.ToString();
			if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
			return "'" + Escape(value.ToString()) + "'";
		}

		public static string ValueToDBValue(object value, OdbcType type)
		{
			if (value is DateTime && (type == OdbcType.Date))
				return "'" + ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";
			return ValueToDBValue(value);
		}

		/// <summary>
		/// Die Werte als Tupel, z.B. (1,'a',NULL).
		/// </summary>
		public static string Tuple2String<T>(IList<T> values)
		{
			StringBuilder sb = new StringBuilder("(");
			foreach (T value in values)
				sb.Append(ValueToDBValue(value)).Append(',');
			sb[sb.Length - 1] = ')';
			return sb.ToString();
		}

		/// <summary>
		/// Eine Versionsangabe als Zahl: "5.0.3-log" wird 5000300, "10.11.6-MariaDB" wird 10110600.
		/// </summary>
		public static long StripVersion(string version)
		{
			long result = 0;
			long factor = 1000000;
			if (version == null) return 0;
			foreach (string part in Regex.Match(version, @"\d+(\.\d+){0,2}").Value.Split('.'))
			{
				if (part == "") break;
				result += long.Parse(part) * factor;
				factor /= 100;
			}
			return result;
		}
	}
}
