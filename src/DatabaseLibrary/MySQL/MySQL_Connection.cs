using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;

using DatabaseLibrary.Misc;


namespace DatabaseLibrary.MySQL
{
  /// <summary>
  /// Connection to MySQL or MariaDB through the C API of the client library (libmysql.dll,
  /// libmariadb.so.3 on Mono). All statements run through one MySQL_Command, which keeps the
  /// statement queue and the counter of data-changing statements.
  /// </summary>
  internal unsafe class MySQL_Connection : IDB_Connection
  {
    /// <summary>
    /// The connection talks latin1 (MySQL's cp1252); Encoding 1252 turns every byte into one
    /// character and back, so Escape(byte[]) output survives the way into a query.
    /// </summary>
    private const string CHARSET = "latin1";
    internal static readonly Encoding encoding = Encoding.GetEncoding(1252);

    private static readonly Dal.Functions functions = new MySQL_Functions();

    /// <summary>
    /// Offset of the server's clock to the local one, added to the time stamps of the logs.
    /// </summary>
    internal static TimeSpan ts = TimeSpan.Zero;

    internal void* handle = null;
    internal bool bSQL_Debug = false;
    internal StreamWriter sw = null;
    internal int LastError = 0;
    internal int _MaxPacketSize;

    private MySQL_Command command;
    private string server = "";
    private uint port;
    private string database = "";
    private string server_info = "";

    public MySQL_Connection()
    {
      command = new MySQL_Command("", this);
    }

    /// <summary>
    /// DB_Connection keeps its transaction nesting level here.
    /// </summary>
    internal int TransactionLevel { get; set; }

    /// <summary>
    /// The server's id of this connection; after a reconnect DB_Connection sets the first one again
    /// and keeps the new one in ReconnectionID.
    /// </summary>
    public int ConnectionID { get; set; }
    internal int ReconnectionID { get; set; }

    public void Connect(string database, string server, uint port, string login, string password)
    {
      handle = CPrototypes.mysql_init(null);
      CPrototypes.mysql_options(handle, CPrototypes.MYSQL_SET_CHARSET_NAME, CHARSET);
      if (CPrototypes.mysql_real_connect(handle, server, login, password, database, port, null, 0) == null)
      {
        string str = GetMySqlError();
        Close();
        throw new FenvitoException(Sprachtools2.Translate("Keine Verbindung zum Datenbankserver {0}:{1}.{2}", server, port, str), LastError, DB_EXCEPTIONS.CantConnectException);
      }
      this.database = database;
      this.server = server;
      this.port = port;
      ConnectionID = (int)CPrototypes.mysql_thread_id(handle);
      server_info = new string(CPrototypes.mysql_get_server_info(handle));
      Trace.WriteLine("Server_Info: " + server_info + " ConnectionID=" + ConnectionID, "MySQL");
    }

    /// <summary>
    /// The error of the last call on the handle, with a leading blank; its number goes to LastError.
    /// </summary>
    internal string GetMySqlError()
    {
      LastError = CPrototypes.mysql_errno(handle);
      sbyte* p = CPrototypes.mysql_error(handle);
      int n = 0;
      while (p[n] != 0) n++;
      return " " + new string(p, 0, n, encoding);
    }

    public ConnectionState State
    {
      get { return handle != null ? ConnectionState.Open : ConnectionState.Closed; }
    }

    public void Close()
    {
      if (handle == null) return;
      CPrototypes.mysql_close(handle);
      handle = null;
    }

    public void Dispose()
    {
      Close();
    }

    public void ChangeDatabase(string databaseName)
    {
      if (CPrototypes.mysql_select_db(handle, databaseName) != 0)
      {
        string str = GetMySqlError();
        throw new FenvitoException(ErrMsg.ERROR + str, LastError, DB_EXCEPTIONS.UnknownException);
      }
      database = databaseName;
    }

    /// <summary>
    /// Fills the ? outside string literals and quoted names with the values of the parameters, in
    /// order; a null entry in the array is skipped. E.g. "a=? AND b='?'" with 5 gives "a=5 AND b='?'".
    /// </summary>
    private string InsertParameters(string query, Parameter[] parms)
    {
      if (parms == null || parms.Length == 0) return query;

      StringBuilder sb = new StringBuilder(query.Length + 64);
      char quote = '\0';
      int p = 0;
      for (int i = 0; i < query.Length; i++)
      {
        char c = query[i];
        if (quote != '\0')
        {
          // A backslash inside a literal escapes the next character, which is copied with it.
          if (c == '\\' && i + 1 < query.Length) sb.Append(c).Append(query[++i]);
          else
          {
            if (c == quote) quote = '\0';
            sb.Append(c);
          }
        }
        else if (c == '?')
        {
          while (parms[p] == null) p++;
          sb.Append(DbTools.ValueToDBValue(parms[p].odbcparm.Value, parms[p].odbcparm.OdbcType));
          p++;
        }
        else
        {
          if (c == '\'' || c == '"' || c == '`') quote = c;
          sb.Append(c);
        }
      }
      return sb.ToString();
    }

    public int nonquery(string selectanw, params Parameter[] parms)
    {
      command.CommandText = InsertParameters(selectanw, parms);
      return command.ExecuteNonQuery();
    }

    public IDataReader getResultReader(string selectanw, params Parameter[] parms)
    {
      command.CommandText = InsertParameters(selectanw, parms);
      return command.ExecuteReaderEx();
    }

    /// <summary>
    /// The only row as texts (null for NULL), or null without a row; a second row throws.
    /// </summary>
    public IList getSingleRow(string selectanw, params Parameter[] parms)
    {
      using (IDataReader reader = getResultReader(selectanw, parms))
      {
        if (!reader.Read()) return null;
        string[] result = new string[reader.FieldCount];
        for (int i = 0; i < result.Length; i++)
          result[i] = reader.GetString(i);
        if (reader.Read()) throw new Exception(Sprachtools2.Translate("Es wurde mehr als ein Datensatz zurückgeliefert."));
        return result;
      }
    }

    /// <summary>
    /// The only row as values (null for NULL), or null without a row; a second row throws.
    /// </summary>
    public IList getSingleRow_Raw(string selectanw, params Parameter[] parms)
    {
      using (IDataReader reader = getResultReader(selectanw, parms))
      {
        if (!reader.Read()) return null;
        object[] result = new object[reader.FieldCount];
        for (int i = 0; i < result.Length; i++)
          result[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
        if (reader.Read()) throw new Exception(Sprachtools2.Translate("Es wurde mehr als ein Datensatz zurückgeliefert."));
        return result;
      }
    }

    /// <summary>
    /// The column of all rows as texts (null for NULL); a second column throws ArgumentException.
    /// </summary>
    public IList getSingleColumn(string selectanw, params Parameter[] parms)
    {
      ArrayList result = new ArrayList();
      using (IDataReader reader = getResultReader(selectanw, parms))
      {
        if (reader.FieldCount > 1) throw new ArgumentException(Sprachtools2.Translate("getSingleColumn darf nicht mehr als eine Spalte zurück liefern."));
        while (reader.Read())
          result.Add(reader.GetString(0));
      }
      return result;
    }

    /// <summary>
    /// The column of all rows as values (null for NULL); a second column throws ArgumentException.
    /// </summary>
    public IList getSingleColumn_Raw(string selectanw, params Parameter[] parms)
    {
      ArrayList result = new ArrayList();
      using (IDataReader reader = getResultReader(selectanw, parms))
      {
        if (reader.FieldCount > 1) throw new ArgumentException(Sprachtools2.Translate("getSingleColumn_Raw darf nicht mehr als eine Spalte zurück liefern."));
        while (reader.Read())
          result.Add(reader.IsDBNull(0) ? null : reader.GetValue(0));
      }
      return result;
    }

    public List<int> getSingleColumn_Int32(string selectanw, params Parameter[] parms)
    {
      List<int> result = new List<int>();
      using (IDataReader reader = getResultReader(selectanw, parms))
      {
        while (reader.Read())
          result.Add(reader.GetInt32(0));
      }
      return result;
    }

    /// <summary>
    /// The blob of the row with the id, or null when there is no such row or the blob is NULL.
    /// </summary>
    public byte[] ReadBlob(string table, string picCol, string idCol, int id)
    {
      using (IDataReader reader = getResultReader("SELECT " + picCol + " FROM " + table + " WHERE " + idCol + "=?", new Parameter(idCol, id)))
      {
        if (!reader.Read()) return null;
        return reader.GetValue(0) as byte[];
      }
    }

    /// <summary>
    /// Writes the blob into the existing row with the id; null sets the column NULL. The data goes
    /// as parameters, which the statement holds as hex digits (two per byte), in pieces, each
    /// statement below _MaxPacketSize: the first piece sets the column, the others are appended
    /// with CONCAT.
    /// </summary>
    public void WriteBlob(string table, string picCol, string idCol, int id, byte[] data)
    {
      int piece = (_MaxPacketSize - 1024) / 2;
      string set = "UPDATE " + table + " SET " + picCol + "=? WHERE " + idCol + "=?";
      string append = "UPDATE " + table + " SET " + picCol + "=CONCAT(" + picCol + ",?) WHERE " + idCol + "=?";
      if (data == null)
      {
        nonquery(set, new Parameter(picCol, null), new Parameter(idCol, id));
        return;
      }
      int offset = 0;
      do
      {
        byte[] buffer = new byte[Math.Min(piece, data.Length - offset)];
        Array.Copy(data, offset, buffer, 0, buffer.Length);
        nonquery(offset == 0 ? set : append, new Parameter(picCol, buffer), new Parameter(idCol, id));
        offset += buffer.Length;
      } while (offset < data.Length);
    }

    /// <summary>
    /// The bytes escaped by mysql_real_escape_string for a quoted literal, as text of the connection.
    /// </summary>
    internal string Escape(byte[] buffer)
    {
      byte[] to = new byte[buffer.Length * 2 + 1];
      uint n = CPrototypes.mysql_real_escape_string(handle, to, buffer, (ulong)buffer.Length);
      return encoding.GetString(to, 0, (int)n);
    }

    /// <summary>
    /// The AUTO_INCREMENT value that the last INSERT on this connection generated.
    /// </summary>
    public int GetInsertID(string Table)
    {
      return (int)CPrototypes.mysql_insert_id(handle);
    }

    /// <summary>
    /// Ends another connection of the server; 0 on success, else the error number.
    /// </summary>
    public int KillConnection(int id)
    {
      if (CPrototypes.mysql_kill(handle, (ulong)id) == 0) return 0;
      GetMySqlError();
      return LastError;
    }

    public bool Ping()
    {
      return handle != null && CPrototypes.mysql_ping(handle) == 0;
    }

    #region Transaktionen

    /// <summary>
    /// Starts the count of data-changing statements afresh (Get_TDCC_Counter) and sends BEGIN.
    /// </summary>
    public IDbTransaction BeginTransaction()
    {
      command.Reset_TDCC_Counter();
      return new MySQL_Transaction(this);
    }

    public IDbTransaction BeginTransaction(IsolationLevel il)
    {
      command.Reset_TDCC_Counter();
      return new MySQL_Transaction(this, il);
    }

    internal int Get_TDCC_Counter()
    {
      return command.Get_TDCC_Counter();
    }

    #endregion

    #region Protokoll

    /// <summary>
    /// Keeps the last statements in the queue of the command; they are recorded while the statement
    /// trace (bSQL_Debug) is on, which this and the file log switch.
    /// </summary>
    public void EnableCmdQueue(bool On)
    {
      command.EnableCmdQueue = On;
      bSQL_Debug = On || sw != null;
    }

    /// <summary>
    /// Writes every statement into ZpAv_SQL_[date]_[ConnectionID].txt in the temp folder.
    /// </summary>
    public void EnableFileLogging(bool On)
    {
      if (On && sw == null)
      {
        sw = new StreamWriter(Path.GetTempPath() + "ZpAv_SQL_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + ConnectionID + ".txt", true, encoding);
        sw.AutoFlush = true;
      }
      else if (!On && sw != null)
      {
        sw.Close();
        sw = null;
      }
      bSQL_Debug = On || command.EnableCmdQueue;
    }

    public void WriteFileLogEntry(string Msg)
    {
      if (sw != null) sw.WriteLine("-- " + DateTime.Now.Add(ts).ToString() + " " + Msg);
    }

    public string GetCommandString
    {
      get { return command.CommandText; }
    }

    public List<string> GetCommandStrings
    {
      get { return command.queue2list(); }
    }

    #endregion

    #region Eigenschaften

    public string Server
    {
      get { return server; }
    }

    public uint Port
    {
      get { return port; }
    }

    public string Database
    {
      get { return database; }
    }

    public string ServerInfo
    {
      get { return server_info; }
    }

    public string ClientInfo
    {
      get { return new string(CPrototypes.mysql_get_client_info()); }
    }

    public long ServerVers
    {
      get { return DbTools.StripVersion(ServerInfo); }
    }

    public long ClientVers
    {
      get { return DbTools.StripVersion(ClientInfo); }
    }

    public SERVER_TYPE ServerType
    {
      get { return server_info.IndexOf("MariaDB", StringComparison.OrdinalIgnoreCase) >= 0 ? SERVER_TYPE.MARIA_DB : SERVER_TYPE.MYSQL_COMMUNITY; }
    }

    /// <summary>
    /// LIMIT and the reordering of columns (ALTER TABLE ... AFTER) are both had.
    /// </summary>
    public bool HasFeature(DB_FEATURES Feature)
    {
      return Feature == DB_FEATURES.SelectLimit || Feature == DB_FEATURES.ColumnReorder;
    }

    public Encoding Encoding
    {
      get { return encoding; }
    }

    public Dal.Functions Functions
    {
      get { return functions; }
    }

    public string ConnectionString { get; set; }

    public int ConnectionTimeout
    {
      get { return 0; }
    }

    public IDbCommand CreateCommand()
    {
      return new MySQL_Command("", this);
    }

    void IDbConnection.Open()
    {
      throw new Exception(ErrMsg.OP_NOT_SUPPORTED);
    }

    #endregion
  }
}
