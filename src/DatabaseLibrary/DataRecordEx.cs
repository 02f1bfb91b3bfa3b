/*
 * Extends DataRecord with name-based versions of the ordinal getters, most of which fetch the
 * value through the string indexer or GetOrdinal and convert it. The Nullsafe variants return
 * false, 0, a caller default or an empty string for null and DBNull instead of converting. Byte
 * fields are read in two GetBytes passes, sizing then filling a buffer, and are handed out as
 * arrays, blobs or MemoryStreams.
 */
using System;
using System.Data;
using System.IO;

namespace DatabaseLibrary
{
	public class DataRecordEx : DataRecord, IDataRecordEx
	{
		#region IDataRecordEx with string-based access terms
		public bool GetBoolean(string name)							{ return Convert.ToBoolean(this[name]); }
		public bool GetNullsafeBoolean(string name)					{ return GetNullsafeBoolean(GetOrdinal(name)); }
		/// <summary>
		/// Both a null reference and DBNull count as missing and give false; any other value goes
		/// through Convert.ToBoolean.
		/// </summary>
		public bool GetNullsafeBoolean(int i)						{ object obj = this[i]; if (obj == null || obj is System.DBNull) return false; else return Convert.ToBoolean(obj); }
		/// <summary>
		/// Returns null for a missing value instead of an empty array; otherwise reads the bytes by
		/// name through GetArray.
		/// </summary>
		public byte[] GetBlob(string name)							{ object obj = this[name]; if (obj == null || obj is System.DBNull) return null; else return GetArray(name); }
		/// <summary>
		/// Reads an integer holding hundredths and splits it into whole and fractional parts, e.g.
		/// 12345 gives 123 + 45/100 = 123.45; integer division and remainder keep the sign, so
		/// -12345 gives -123.45.
		/// </summary>
		public decimal GetFixed2NKS(string name)					{ int value = GetInt32(name); return (decimal)(value / 100) + (new decimal(value % 100)) / (new decimal(100)); }
		public decimal GetFixed4NKS(string name)					{ int value = GetInt32(name); return (decimal)(value / 10000) + (new decimal(value % 10000)) / (new decimal(10000)); }
		public Byte GetByte(string name)							{ return Convert.ToByte(this[name]); }
		public SByte GetSByte(int i)								{ return Convert.ToSByte(this[i]); }
		public SByte GetSByte(string name)							{ return Convert.ToSByte(this[name]); }
		public long GetBytes(string name, long fieldoffset,	byte[] buffer, int bufferoffset, int length ) { return GetBytes(GetOrdinal(name), fieldoffset, buffer, bufferoffset, length); }
		public char GetChar(string name)							{ return Convert.ToChar(this[name]); }
		public long GetChars(string name, long fieldoffset,	char[] buffer, int bufferoffset, int length )	{ return GetChars(GetOrdinal(name), fieldoffset, buffer, bufferoffset, length); }
		public IDataReader GetData(string name)						{ return GetData(GetOrdinal(name)); }
		public string GetDataTypeName(string name)					{ return GetDataTypeName(GetOrdinal(name)); }
		public DateTime GetDateTime(string name)					{ return Convert.ToDateTime(this[name]); }
		public decimal GetDecimal(string name)						{ return DbTools.ToDecimal(this[name]); }
		public decimal GetNullsafeDecimal(string name)				{ object obj = this[name]; if (obj == null || obj is System.DBNull) return 0; else return DbTools.ToDecimal(obj); }
		public decimal GetNullsafeDecimal(int i)					{ object obj = this[i]; if (obj == null || obj is System.DBNull) return 0; else return DbTools.ToDecimal(obj); }
		public double GetDouble(string name)						{ return Convert.ToDouble(this[name]); }
		public Type GetFieldType(string name)						{ return this[name].GetType(); }
		/// <summary>
		/// Converts through double and then narrows to float, so precision beyond float is lost.
		/// </summary>
		public float GetFloat(string name)							{ return (float)Convert.ToDouble(this[name]); }
		public Guid GetGuid(string name)             { return GetGuid(GetOrdinal(name)); }
		public Int16 GetInt16(string name)							{ return Convert.ToInt16(this[name]); }
		public int GetInt32(string name)							{ return Convert.ToInt32(this[name]); }
	    public int GetNullsafeInt(string name)                      { return GetNullsafeInt(GetOrdinal(name)); }
	    public int GetNullsafeInt(int id)                           { object obj = this[id]; if (obj == null || obj is System.DBNull) return 0; else return Convert.ToInt32(obj);}
	    public int GetNullsafeInt(string name, int DefaultValue)    { return GetNullsafeInt(GetOrdinal(name), DefaultValue); }
	    /// <summary>
	    /// Missing values return the caller's default instead of 0, e.g. GetNullsafeInt(i, -1)
	    /// gives -1 for DBNull.
	    /// </summary>
	    public int GetNullsafeInt(int id, int DefaultValue)         { object obj = this[id]; if (obj == null || obj is System.DBNull) return DefaultValue; else return Convert.ToInt32(obj);}
	    /// <summary>
	    /// -1 for a column that is not there, where GetOrdinal throws.
	    /// </summary>
	    public virtual int TryGetOrdinal(string name)               { try { return GetOrdinal(name); } catch { return -1; } }
		public Int64 GetInt64(string name)							{ return Convert.ToInt64(this[name]); }
		public string GetString(string name)						{ return GetString( GetOrdinal(name)); }
		public string GetNullsafeString(string name)				{ return GetNullsafeString( GetOrdinal(name)); }
		/// <summary>
		/// Only a null result from GetString becomes an empty string.
		/// </summary>
		public string GetNullsafeString(int i)						{ string s = GetString(i); if (s != null) return s; else return "";}
		public object GetValue(string name)							{ return this[name]; }
		/// <summary>
		/// Convert.IsDBNull checks only for DBNull, so a plain null value yields false here.
		/// </summary>
		public bool IsDBNull(string name)							{ return Convert.IsDBNull(this[name]); }
		/// <summary>
		/// Null or DBNull yields null; existing FenvitoDate and DateTime values are wrapped
		/// directly, anything else goes through the DateTime conversion.
		/// </summary>
		public FenvitoDate GetFenvitoDate(int i)						{ object obj = this[i]; if (obj == null || obj is System.DBNull) return null; if (obj is FenvitoDate) return (FenvitoDate)obj; if (obj is DateTime) return new FenvitoDate((DateTime)obj); else return new FenvitoDate(GetDateTime(i)); }
		public FenvitoDate GetFenvitoDate(string name)				{ return GetFenvitoDate( GetOrdinal(name) ); }
		public override int GetValues(object[] values)
		{
			// Fills as many slots as both sides allow and nulls the rest; with FieldCount 3 and an
			// array of 5, slots 0-2 get values, 3-4 get null and 3 is returned.
			int min = Math.Min(values.Length, FieldCount );
			for (int i = 0; i < min; i++)
				values[i] = GetValue(i);
			if (FieldCount < values.Length)
			for (int i = min; i < values.Length; i++)
				values[i]= null;
			return min;
		}
		public byte[] GetArray(int i)
		{
			// The first pass with a null buffer relies on GetBytes returning the field length,
			// which sizes the buffer for the second pass that does the copy.
			Int32 bytecount = (Int32)GetBytes(i, 0, null, 0, 0);
			Byte[] buffer = new byte[bytecount];
			GetBytes(i, 0, buffer , 0, bytecount);
			return buffer;
		}
		public byte[] GetArray(string name)							{ return GetArray(GetOrdinal(name)); }
		/// <summary>
		/// Each call builds a new byte array via GetArray and wraps it in a MemoryStream.
		/// </summary>
		public MemoryStream GetStream(int i)						{ return new MemoryStream( GetArray(i) );}
		public MemoryStream GetStream(string name)					{ return GetStream( GetOrdinal(name) ); }
		#endregion
	}
}
