/*
 * Wraps a result set held by the MySQL C client library as an IDataReader. The constructor reads
 * each column's name, wire type, binary flag and unsigned flag once into parallel arrays indexed
 * by column ordinal. Read fetches the next row pointer and its byte lengths, and the indexer turns
 * the current row's bytes into a .NET value using those arrays. Values may be read only after Read
 * has returned true, because row and lengths point into memory owned by the native result. Close
 * frees that result once, and IsClosed reports it.
 */
using System;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;


namespace DatabaseLibrary.MySQL
{
  /// <summary>
  /// Forward-only reader over a result stored by mysql_store_result; the values come as .NET types
  /// chosen by the column's CField_Types.
  /// </summary>
  internal unsafe class MySQL_DataReader : DataRecordEx, IDataReader
  {
    /// <summary>
    /// The native result handle; it is null after Close, which is how IsClosed and a repeated Close
    /// can tell it has been freed.
    /// </summary>
    private void*          result;
    private Encoding       encoding;
    private string[]       names;
    private CField_Types[] types;
    /// <summary>
    /// True where the field's character set number is the binary one; for types the switch does not
    /// handle, this decides between byte[] and string.
    /// </summary>
    private bool[]         binary;
    private bool[]         unsigned;
    /// <summary>
    /// Current row as C strings owned by the native result, valid only until the next Read or
    /// Close; null before the first Read and after the last one.
    /// </summary>
    private sbyte**        row = null;
    /// <summary>
    /// Byte length of each column in the current row; values are cut by these lengths, so binary
    /// data containing zero bytes keeps its full size.
    /// </summary>
    private ulong*         lengths = null;

    /// <summary>
    /// Names and types are read here, so the names are still answered after the result is freed.
    /// </summary>
    public MySQL_DataReader(void* result, MySQL_Connection c, MySQL_Command cmd)
    {
      this.result = result;
      this.encoding = c.Encoding;
      // All four arrays are sized by this count, so index i names the same column in each.
      int n = (int)CPrototypes.mysql_num_fields(result);
      names = new string[n];
      types = new CField_Types[n];
      binary = new bool[n];
      unsigned = new bool[n];
      for (int i = 0; i < n; i++)
      {
        MYSQL_FIELD* f = CPrototypes.mysql_fetch_field_direct(result, (uint)i);
        names[i] = new string(f->name, 0, (int)f->name_length, encoding);
        types[i] = (CField_Types)f->type;
        binary[i] = f->charsetnr == CPrototypes.BINARY_CHARSETNR;
        unsigned[i] = (f->flags & CPrototypes.UNSIGNED_FLAG) != 0;
      }
    }

    public override int FieldCount
    {
      get { return names.Length; }
    }

    public override string GetName(int i)
    {
      return names[i];
    }

    public override string GetDataTypeName(int i)
    {
      return types[i].ToString();
    }

    /// <summary>
    /// NULL gives DBNull. Numbers, dates and texts are parsed from the server's text; an UNSIGNED
    /// INT gives long, an UNSIGNED BIGINT ulong. Binary columns (and BIT) give byte[]. A zero date
    /// ("0000-00-00") gives DateTime.MinValue.
    /// </summary>
    public override object this[int i]
    {
      get
      {
        // SQL NULL arrives as a null pointer, while an empty string has a pointer and a length of
        // 0.
        if (row[i] == null) return DBNull.Value;
        int len = (int)lengths[i];
        switch (types[i])
        {
          case CField_Types.FT_TINY:
          case CField_Types.FT_SHORT:
          case CField_Types.FT_INT24:
          case CField_Types.FT_YEAR:
            return int.Parse(Text(i, len), CultureInfo.InvariantCulture);
          case CField_Types.FT_LONG:
            // An UNSIGNED INT reaches 4294967295, which is past int.MaxValue, so it is parsed as
            // long.
            if (unsigned[i]) return long.Parse(Text(i, len), CultureInfo.InvariantCulture);
            return int.Parse(Text(i, len), CultureInfo.InvariantCulture);
          case CField_Types.FT_LONGLONG:
            // For example, 18446744073709551615 fits only in ulong.
            if (unsigned[i]) return ulong.Parse(Text(i, len), CultureInfo.InvariantCulture);
            return long.Parse(Text(i, len), CultureInfo.InvariantCulture);
          case CField_Types.FT_DECIMAL:
          case CField_Types.FT_NEWDECIMAL:
            return decimal.Parse(Text(i, len), CultureInfo.InvariantCulture);
          case CField_Types.FT_FLOAT:
          case CField_Types.FT_DOUBLE:
            return double.Parse(Text(i, len), CultureInfo.InvariantCulture);
          case CField_Types.FT_DATE:
          case CField_Types.FT_NEWDATE:
          case CField_Types.FT_DATETIME:
          case CField_Types.FT_TIMESTAMP:
            string s = Text(i, len);
            // A zero date has no DateTime equivalent; StartsWith also catches "0000-00-00
            // 00:00:00".
            return s.StartsWith("0000-00-00") ? DateTime.MinValue : DateTime.Parse(s, CultureInfo.InvariantCulture);
          case CField_Types.FT_TIME:
            // TIME values are returned as the server's text, unparsed.
            return Text(i, len);
        }
        // Strings, blobs, BIT and any other type come here: text unless the column uses the binary
        // character set.
        if (!binary[i]) return Text(i, len);
        byte[] data = new byte[len];
        // Copies the bytes out of native memory, so the array stays valid after the next Read or
        // Close.
        Marshal.Copy((IntPtr)row[i], data, 0, len);
        return data;
      }
    }

    private string Text(int i, int len)
    {
      return new string(row[i], 0, len, encoding);
    }

    public bool Read()
    {
      // A null row ends the loop and leaves row null, so the indexer must not be used afterwards.
      row = CPrototypes.mysql_fetch_row(result);
      if (row == null) return false;
      lengths = CPrototypes.mysql_fetch_lengths(result);
      return true;
    }

    public void Close()
    {
      // A second Close, including the one made by Dispose, does nothing.
      if (result == null) return;
      CPrototypes.mysql_free_result(result);
      result = null;
      // Cleared so that no pointer into the freed result is kept.
      row = null;
    }

    public void Dispose()
    {
      Close();
    }

    public int Depth { get { return 0; } }
    public bool IsClosed { get { return result == null; } }
    public int RecordsAffected { get { return -1; } }
    public bool NextResult() { return false; }

    public DataTable GetSchemaTable()
    {
      throw new NotSupportedException(ErrMsg.OP_NOT_SUPPORTED);
    }
  }
}
