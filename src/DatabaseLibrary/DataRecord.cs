/*
 * Implements IDataRecord on top of the int indexer, FieldCount and GetName, which throw
 * NotSupportedException here. A derived record has to override all three before any getter works.
 * The other getters convert the object that this[i] returns, and the lookups by name go through
 * GetOrdinal's case-insensitive scan.
 */
using System;
using System.Data;

namespace DatabaseLibrary
{
	/// <summary>
	/// Positional IDataRecord getters, all read through the indexer that a derived record supplies.
	/// </summary>
	public class DataRecord : IDataRecord
	{
		public virtual object this[int i]
		{
			get { throw new NotSupportedException(MySQL.ErrMsg.USE_OVERRIDE); }
			set { throw new NotSupportedException(MySQL.ErrMsg.USE_OVERRIDE); }
		}

		public virtual object this[string name]
		{
			get { return this[GetOrdinal(name)]; }
			set { this[GetOrdinal(name)] = value; }
		}

		public virtual int FieldCount
		{
			get { throw new NotSupportedException(MySQL.ErrMsg.USE_OVERRIDE); }
		}

		public virtual string GetName(int i)						{ throw new NotSupportedException(MySQL.ErrMsg.USE_OVERRIDE); }
		public virtual int GetOrdinal(string name)
		{
			// The scan is linear and the first match wins when two names are the same. A name with
			// no match throws IndexOutOfRangeException, carrying the name.
			for (int i = 0; i < FieldCount; i++)
				if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase))
					return i;
			throw new IndexOutOfRangeException(name);
		}
		public virtual int GetValues(object[] values)
		{
			// Copies only as many values as both the array and the record hold. A 3-slot array
			// against 5 fields copies 3 and returns 3.
			int min = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < min; i++)
				values[i] = this[i];
			return min;
		}

		public virtual string GetDataTypeName(int i)				{ return GetFieldType(i).Name; }
		/// <summary>
		/// Takes the type from the runtime value, so GetDataTypeName depends on it too.
		/// </summary>
		public virtual Type GetFieldType(int i)						{ return this[i].GetType(); }
		public object GetValue(int i)								{ return this[i]; }
		public bool IsDBNull(int i)									{ object obj = this[i]; return obj == null || obj is DBNull; }
		public bool GetBoolean(int i)								{ return Convert.ToBoolean(this[i]); }
		public byte GetByte(int i)									{ return Convert.ToByte(this[i]); }
		public char GetChar(int i)									{ return Convert.ToChar(this[i]); }
		public DateTime GetDateTime(int i)							{ return Convert.ToDateTime(this[i]); }
		/// <summary>
		/// DbTools.ToDecimal converts with the invariant culture, so the text "1.5" reads as 1.5
		/// whatever the current culture is.
		/// </summary>
		public decimal GetDecimal(int i)							{ return DbTools.ToDecimal(this[i]); }
		public double GetDouble(int i)								{ return Convert.ToDouble(this[i]); }
		public float GetFloat(int i)								{ return (float)Convert.ToDouble(this[i]); }
		/// <summary>
		/// A Guid value is returned as it is, and any other value is parsed from its text.
		/// </summary>
		public Guid GetGuid(int i)									{ object obj = this[i]; return obj is Guid ? (Guid)obj : new Guid(obj.ToString()); }
		public short GetInt16(int i)								{ return Convert.ToInt16(this[i]); }
		public int GetInt32(int i)									{ return Convert.ToInt32(this[i]); }
		public long GetInt64(int i)									{ return Convert.ToInt64(this[i]); }
		/// <summary>
		/// A database null gives null, which GetNullsafeString turns into an empty string.
		/// </summary>
		public string GetString(int i)								{ object obj = this[i]; return (obj == null || obj is DBNull) ? null : Convert.ToString(obj); }
		public IDataReader GetData(int i)							{ throw new NotSupportedException(MySQL.ErrMsg.OP_NOT_SUPPORTED); }

		/// <summary>
		/// With a null buffer only the field's length is returned.
		/// </summary>
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			// A value that is not a byte[], including null, is treated as an empty field.
			byte[] data = this[i] as byte[] ?? new byte[0];
			if (buffer == null) return data.Length;
			// The count is clamped to the bytes left after fieldOffset. A 10-byte field read at
			// offset 8 with length 5 copies 2, and an offset past the end copies 0.
			int count = (int)Math.Max(0, Math.Min(length, data.Length - fieldOffset));
			Array.Copy(data, fieldOffset, buffer, bufferoffset, count);
			return count;
		}

		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			// Works the same way on the field's text, where a database null reads as empty.
			string data = GetString(i) ?? "";
			if (buffer == null) return data.Length;
			int count = (int)Math.Max(0, Math.Min(length, data.Length - fieldoffset));
			data.CopyTo((int)fieldoffset, buffer, bufferoffset, count);
			return count;
		}
	}
}
