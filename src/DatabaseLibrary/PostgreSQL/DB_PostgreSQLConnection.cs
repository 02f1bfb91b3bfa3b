// ADO.NET PostgreSQL adjustments

#region using ...
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Odbc;
using System.IO;
using Microsoft.Win32;
using DatabaseLibrary;
using Npgsql;
using NpgsqlTypes;
using DatabaseLibrary.Dal;
using System.Windows.Forms;

using DatabaseLibrary.Misc;
using System.Diagnostics;

#endregion

///////////////////////////////////////////////////////////////
///IDbCommand--->IDataReader (<FROM,TABLE>)->FieldCount NextResult() RecordsAffected
///IDataRecord--->DB_PostgreSQLDataReader<FINISH>   
///<INTENTIONS>
/// 1,A Command Class's executing like "insert/update/del" should return an int value
/// indicating the rows it affected.
/// 2,A Command Class's executing like "select" should return an IDataReader
/// instance, from which the caller read the data.
#region Project
namespace DatabaseLibrary.PostgreSQL
{ // 	namespace PostgreSQLClient
    public class DB_PostgreSQLConnection : DatabaseLibrary.IDB_Connection
    {
        private uint port;
        private int processID;

        private Npgsql.NpgsqlConnection connection;
        private NpgsqlCommand command;

        #region common getSQLLikeFuncNameString-member
        private static DatabaseLibrary.Dal.Functions functions;
        #endregion

        #region Type-Mapping ODBC -> PgSQL
        /// ODBC Provider Type-Mapping
        private static ListDictionary type_map;
        static DB_PostgreSQLConnection()
        {
            functions = new DatabaseLibrary.PostgreSQL.PostgreSQL_Functions();

            type_map = new ListDictionary();
            type_map.Add(OdbcType.BigInt, NpgsqlDbType.Bigint);
            //no match  Array ??
            type_map.Add(OdbcType.Bit, null);
            type_map.Add(OdbcType.Binary, NpgsqlDbType.Bytea);
            type_map.Add(OdbcType.Char, NpgsqlDbType.Char);
            type_map.Add(OdbcType.Date, NpgsqlDbType.Date);
            type_map.Add(OdbcType.DateTime, NpgsqlDbType.Timestamp);
            type_map.Add(OdbcType.Decimal, NpgsqlDbType.Numeric);
            type_map.Add(OdbcType.Double, NpgsqlDbType.Double);
            type_map.Add(OdbcType.Image, NpgsqlDbType.Bytea);
            type_map.Add(OdbcType.Int, NpgsqlDbType.Integer);
            type_map.Add(OdbcType.NChar, NpgsqlDbType.Char);
            type_map.Add(OdbcType.NText, NpgsqlDbType.Text);
            type_map.Add(OdbcType.Numeric, NpgsqlDbType.Numeric);
            type_map.Add(OdbcType.NVarChar, NpgsqlDbType.Char);
            type_map.Add(OdbcType.Real, NpgsqlDbType.Real);
            type_map.Add(OdbcType.SmallDateTime, NpgsqlDbType.Timestamp);
            type_map.Add(OdbcType.SmallInt, NpgsqlDbType.Smallint);
            type_map.Add(OdbcType.Text, NpgsqlDbType.Text);
            type_map.Add(OdbcType.Time, NpgsqlDbType.Time);
            type_map.Add(OdbcType.Timestamp, NpgsqlDbType.Bytea);
            type_map.Add(OdbcType.TinyInt, NpgsqlDbType.Smallint);
            //no match
            type_map.Add(OdbcType.UniqueIdentifier, null);
            type_map.Add(OdbcType.VarBinary, NpgsqlDbType.Bytea);
            type_map.Add(OdbcType.VarChar, NpgsqlDbType.Varchar);
        }
        #endregion

        private string server       = "";
        private string client_info  = "";
        private string server_info  = "";
        private Encoding encoding   = Encoding.GetEncoding(1252);

        /// <summary> Version ohne (.) Punkt bzw. Pseudoversion > 99 </summary>
        private long serverVers = -1;

        /// <summary> Client Version ohne (.) Punkt bzw. Pseudoversion > 99 </summary>
        private long clientVers = -1;
        
        #region Constructors
        public DB_PostgreSQLConnection()
        {
            connection = new Npgsql.NpgsqlConnection();
        }

        /// <summary>
        /// To create a PostgreSQLConnection class instance for
        /// opening connect && process more other later 
        /// </summary>
        /// <param name="Db"></param>
        /// <param name="Server"></param>
        /// <param name="Port"></param>
        /// <param name="User"></param>
        /// <param name="Pw"></param>
        public DB_PostgreSQLConnection(string Db, string Server, uint Port,string User,string Pw)
        {
            server = Server;
            port = Port;
            Connect(Db, Server, Port, User, Pw);
        }
        /// <summary>
        /// To create a DB_PostgreSQLConnection class instance
        /// with the connection options visible or not.
        /// </summary>
        /// <param name="visible">True, Shows Dialog for Login</param>
        public DB_PostgreSQLConnection(bool visible)
        {
            // Defaultkonto Windowsanmeldung
            string  login   = "";
            string  password= "";
            string database = "";
            bool bNeuerEintrag = false;
            RegistryKey reg1 = Registry.CurrentUser.CreateSubKey("Software\\Valnefen\\Fenvito Demo");
            if( reg1 == null ) throw new System.ArgumentNullException();	
            // Fehlende Werte aus der Registry holen
            server = reg1.GetValue("Server","").ToString();
            try
            {
                port = uint.Parse(reg1.GetValue("Port", "").ToString());
            }
            catch
            {
                port = 0;
            }
            login = reg1.GetValue("User", "").ToString();
            database = reg1.GetValue("Database", "").ToString();
            bNeuerEintrag = String.IsNullOrEmpty(server) || String.IsNullOrEmpty(login) || String.IsNullOrEmpty(database);

            if (visible)
            {
                ConnectionDialog dlg = new ConnectionDialog(server, login, password, database);
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (bNeuerEintrag)
                    {
                        reg1.SetValue("Server", dlg.Server);
                        reg1.SetValue("User", dlg.Login);
                        reg1.SetValue("Database", dlg.Database);
                    }
                    Connect(dlg.Database,dlg.Server, dlg.Port,dlg.Login,dlg.Password);
                }
            }
            else
            {
                Connect(database, server, port, login, password);
            }
            reg1.Close();
        }
        #endregion

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// direct to use the connect to error processing...
        /// </summary>
        /// <param name="conStr"></param>
        ///////////////////////////////////////////////
        private void Connect(string conStr)
        {
            connection = new NpgsqlConnection(conStr);
            connection.Open();
            processID = connection.ProcessID;

            command = connection.CreateCommand();
        }//end Connect
        ///////////////////////////////////////////////

        /// <summary>
        /// to open a database with these parameters;
        /// database may be given as "database/schema"
        /// </summary>
        /// <param name="database"></param>
        /// <param name="server"></param>
        /// <param name="port"></param>
        /// <param name="login"></param>
        /// <param name="password"></param>
        public void Connect(string database, string server,  uint port, string login, string password)
        {
            while (State != ConnectionState.Open)
            {
                string[] split = database.Split('/');
                string connectionString = "SERVER=" + server + ";" +
                                          "PORT=" + port + ";" +
                                          "DATABASE=" + split[0] + ";" +
                                          "UID=" + login + ";" +
                                          "PWD=" + password + ";" +
                                          "POOLING=false";
                Connect(connectionString);

                if(split.Length > 1 && split[1]!=null)
                {
                    command.Parameters.Clear();
                    command.CommandText = "SELECT set_config('search_path', :search_path, false)";
                    NpgsqlParameter searchPath = new NpgsqlParameter("search_path", NpgsqlDbType.Text);
                    searchPath.Value = split[1];
                    command.Parameters.Add(searchPath);
                    command.ExecuteNonQuery();
                    command.Parameters.Clear();
                }
                server_info = (string) getSingleColumn_Raw("SELECT version()", new Parameter[0])[0];
                Trace.WriteLine("Server_Info: " + server_info, "PgSQL");
            }
        }//end Connect
        ///////////////////////////////////////////////
        public System.Data.ConnectionState State
		{
			get
			{
				if(connection!=null)
					return connection.State;
				else
					return ConnectionState.Closed;
			}
		}

		public string ConnectionString 
		{
			get 
			{
				if(connection!=null) return connection.ConnectionString;
				else return "";
			}
			set 
			{
                if (connection != null) connection.ConnectionString = value;
			}
		}
        /// <summary>
        /// Get the command text for outside...
        /// </summary>
        public string GetCommandString
        {
            get
            {
                if (command != null)
                    return command.CommandText;
                else
                    return "";
            }
        }

		#region methods for transaction

		public IDbTransaction BeginTransaction ()
		{
			return connection.BeginTransaction();
		}

		public IDbTransaction BeginTransaction (IsolationLevel Level)
		{
			return connection.BeginTransaction(Level);
		}
		#endregion

		void IDbConnection.ChangeDatabase (string Database)
		{
            connection.ChangeDatabase(Database);
        }

        public string Database
		{
			get
			{
                return connection.Database;
			}
		}

		public int ConnectionTimeout
		{
			get
			{
                return connection.ConnectionTimeout;
			}
		}

		public IDbCommand CreateCommand()
		{
			return connection.CreateCommand();
		}

		void IDbConnection.Open()
		{
            connection.Open();
		}

		public void Close()
		{
            connection.Close();
		}

        #region Spezifische Eigenschaften und Methoden

        public bool HasFeature(DB_FEATURES Feature)
        {
            return false;
        }

        private string InsertParameters(string query, params Parameter[] parms)
        {
            enqueue(query);
            if ((parms == null) || (parms.Length == 0))
            {
                return query;
            }

            StringBuilder new_query = new StringBuilder(128);
            OdbcParameter parm;
            NpgsqlParameter pgSQLparm = null;
            bool inString = false;
            bool inQuote = false;
            char ch;
            int i = 0;
            command.Parameters.Clear();

            //using '?' to measure the progress of analysis...

            for (int char_index = 0; char_index < query.Length; char_index++)
            {
                ch = query[char_index];
                switch (ch)
                {
                    case '\\':
                        {
                            new_query.Append(query.Substring(char_index, 2));
                            char_index++;
                            continue;
                        }//character'\\'
                    case '\'':
                        {

                            inString = !inString;
                            break;
                        }
                    case '"':
                        {
                            inQuote = !inQuote;
                            break;
                        }
                    case '?':
                        {
                            if (!inString && !inQuote)
                            {
                                //use the parameter to insert the right value in the right place...
                                if (i >= parms.Length)
                                {
                                    throw new System.ArgumentOutOfRangeException();
                                }
                                //add information into the Statement object.
                                parm = parms[i].odbcparm;
                                pgSQLparm = new NpgsqlParameter();
                                // Named by position, so two parameters of one name bind their own values.
                                pgSQLparm.ParameterName = "p" + i;


                                if (((parm.OdbcType == OdbcType.Binary) ||
                                     (parm.OdbcType == OdbcType.Image) ||
                                     (parm.OdbcType == OdbcType.VarBinary)) ||
                                    (parm.Value is System.Array))
                                {
                                    ///PostgreSQL type convert
                                    /// Binary data formats Unterstuetzung

                                    pgSQLparm.NpgsqlDbType = NpgsqlDbType.Bytea;
                                    pgSQLparm.Value = parm.Value;
                                    new_query.Append(':').Append(pgSQLparm.ParameterName);
                                }
                                else
                                {
                                    // NULL goes without a type, so the server takes the column's type.
                                    object o = (parm.Value is DBNull) ? NpgsqlDbType.Unknown : type_map[parm.OdbcType];
                                    if (o == null)
                                    {
                                        pgSQLparm.NpgsqlDbType = NpgsqlDbType.Varchar;
                                        pgSQLparm.Value = (null == parm.Value) ? null : parm.Value.ToString();
                                    }
                                    else
                                    {
                                        pgSQLparm.NpgsqlDbType = (NpgsqlDbType)o;
                                        pgSQLparm.Value = parm.Value;
                                    }
                                    new_query.Append(':').Append(pgSQLparm.ParameterName);
                                }
                                //add the parameter into the _command.Parameters 
                                command.Parameters.Add(pgSQLparm);
                                //change to next parameter...
                                i++;
                                continue;
                            }
                            break;
                        }
                }
                new_query.Append(ch);
            }//end for (int char_index=0;char_index < query.Length; char_index)
            //now get the prepared SQL statement...
            return new_query.ToString();
        }//end InsertParameters

        /// <summary>
        /// directly to use NpgsqlCommand COmmand=new NpgsqlCommand(sql, m_con);
        ///  COmmand.ExecuteNonQuery();
        /// </summary>
        /// <param name="query">the SQL sentense</param>
        /// <param name="parms">the parameter in the SQL sentense</param>
        ///////////////////////////////////////////////////
        public int nonquery(string query, params Parameter[] parms)
        {
            command.CommandText = InsertParameters(query, parms);
#if DEBUG
            Debug.WriteLine(this.GetCommandString);
#endif
            return command.ExecuteNonQuery();
        }//end nonquery
        ///////////////////////////////////////////////////

        /// <summary>
        /// to do a sql statement,return the result into the IList
        /// </summary>
        /// <param name="selectanw"></param>
        /// <param name="parms"></param>
        /// <returns></returns>
        ///////////////////////////////////////////////////	
        public IList getSingleColumn(string selectanw, params Parameter[] parms)
        {
            command.CommandText = InsertParameters(selectanw, parms);
#if DEBUG
            Debug.WriteLine(this.GetCommandString);
#endif
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                if (reader.FieldCount == 0)
                {
                    //checked the result...
                    return new ArrayList(0);
                }

                if (reader.FieldCount != 1)
                {
                    throw new System.ArgumentException(Sprachtools2.Translate("getSingleColumn darf nicht mehr als eine Spalte zurück liefern."));
                }

                ArrayList result = new ArrayList();
                while (reader.Read())
                {
                    result.Add(reader.GetValue(0).ToString());
                }
                return result;
            }//end using
        }//end getSingleColumn
        ///////////////////////////////////////////////////

        public IList getSingleColumn_Raw(string selectanw, params Parameter[] parms)
        {
            command.CommandText = InsertParameters(selectanw, parms);
#if DEBUG
            Debug.WriteLine(this.GetCommandString);
#endif
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                if (reader.FieldCount == 0)
                {
                    return new ArrayList(0);
                }

                if (reader.FieldCount != 1)
                {
                    throw new System.ArgumentException(Sprachtools2.Translate("getSingleColumn_Raw darf nicht mehr als eine Spalte zurück liefern."));
                }

                ArrayList result = new ArrayList();
                while (reader.Read())
                {
                    result.Add(reader.GetValue(0));
                }
                return result;
            }
        }

        public List<int> getSingleColumn_Int32(string selectanw, params Parameter[] parms)
        {
            List<int> result = new List<int>();
            foreach (object value in getSingleColumn_Raw(selectanw, parms))
            {
                result.Add(System.Convert.ToInt32(value));
            }
            return result;
        }

        public IList getSingleRow(string selectanw, params Parameter[] parms)
        {
            command.CommandText = InsertParameters(selectanw, parms);
#if DEBUG
            Debug.WriteLine(this.GetCommandString);
#endif
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                if (!reader.HasRows) return null;

                string[] result = new string[reader.FieldCount];
                int i;

                if (reader.Read())
                {
                    for (i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.IsDBNull(i)) result[i] = null;
                        else
                            result[i] = reader.GetValue(i).ToString();
                    }
                }
                if (reader.Read())
                {
                    throw new System.Exception(Sprachtools2.Translate("Es wurde mehr als ein Datensatz zurückgeliefert."));
                }
                return result;
            }
        }

        public IList getSingleRow_Raw(string selectanw, params Parameter[] parms)
        {
            command.CommandText = InsertParameters(selectanw, parms);
#if DEBUG
            Debug.WriteLine(this.GetCommandString);
#endif
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                if (!reader.HasRows) return null;

                object[] result = new object[reader.FieldCount];
                int i;

                if (reader.Read())
                {
                    for (i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.IsDBNull(i))
                            result[i] = null;
                        else
                            result[i] = reader.GetValue(i);
                    }
                }
                if (reader.Read())
                {
                    throw new System.Exception(Sprachtools2.Translate("Es wurde mehr als ein Datensatz zurückgeliefert."));
                }
                return result;
            }
        }//end getSingleRow...

        #region Returns a IDataReader for direct processes...
        public IDataReader getResultReader(string selectanw, params Parameter[] parms)
        {
            command.CommandText = InsertParameters(selectanw, parms);
#if DEBUG
            Debug.WriteLine(this.GetCommandString);
#endif
            return command.ExecuteReader();
        }
        #endregion

        /// <summary>
        /// Replaces the binary data stored for the given id:
        /// deletes the former row and inserts the new data.
        /// </summary>
        /// <param name="table"></param>
        /// <param name="picCol"></param>
        /// <param name="idCol"></param>
        /// <param name="id"></param>
        /// <param name="data"></param>
        /////////////////////////////////////////////////////////////////////
        public void WriteBlob(string table, string picCol, string idCol, int id, byte[] data)
        {
#if DEBUG
            System.Console.WriteLine("WriteBlob------" + table + "-------" + picCol);
#endif
            /// Command sentences...
            /// delete the former data..
            nonquery("DELETE FROM " + table + " WHERE " + idCol + "=" + id);
            /// translate the entry which share the same primary---sequnce..
            if (data != null)
            {
                nonquery("INSERT INTO " + table + " VALUES(?, ?)", new Parameter(idCol, id), new Parameter(picCol, data));
            }
        }//end WriteBlob
        /////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Command sentence ... "SELECT picCol FROM table WHERE idCol="+id;
        /// fetch the executing result
        /// go to the values reader pointer 0 fetch 10K every time..
        /// read until no data is fetch...
        /// move the pointer...
        /// convert the data into byte[] temp array...
        /// </summary>
        /// <param name="table"></param>
        /// <param name="picCol"></param>
        /// <param name="idCol"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        /// ////////////////////////////////////////////////////////////////
        public byte[] ReadBlob(string table, string picCol, string idCol, int id)
        {
            command.CommandText = "SELECT " + picCol + " FROM " + table +
                                " WHERE " + idCol + "=" + id;
            enqueue(command.CommandText);
            NpgsqlDataReader reader = command.ExecuteReader();
            /// test executed result success?...
            if (!reader.Read())
            {
                reader.Close();
                return (null);
            }
            /// test field exist?...
            if (reader.FieldCount < 1)
            {
                System.Console.WriteLine("reader.FieldCount < 1");
                reader.Close();
                return (null);
            }
            /// testi is there any date received...
            if (reader.IsDBNull(0))
            {
                System.Console.WriteLine("reader.IsDBNull(0)");
                reader.Close();
                return (null);
            }
            /// cache size defined ...
            int buf_size = 10000;
            int readlen = 0;
            int index = 0;
            byte[] buf = new byte[buf_size];
            ArrayList blob = new ArrayList();
            do
            {
                readlen = (int)reader.GetBytes(0, index, buf, 0, buf_size);
                index += readlen;
                for (int i = 0; i < readlen; i++)
                {
                    blob.Add(buf[i]);
                }
            }
            while (readlen == buf_size);
            reader.Close();
            /// convert....(ArrayList->byte[])
            buf = new byte[blob.Count];
            for (int i = 0; i < blob.Count; i++)
            {
                buf[i] = (byte)blob[i];
            }
            return (buf);
        }//end ReadBlob

        /// <summary>
        /// gives back the insert id of a single insert
        /// by reading the current value of the table's sequence
        /// </summary>
        /// <param name="Table"></param>
        /// <returns></returns>
        /// ////////////////////////////////////////////////////////////////
        public int GetInsertID(string Table)
        {
            int return_value = 0;
            command.Parameters.Clear();
            command.CommandText = "SELECT CURRVAL('" + (Table == null ? null : Table.Replace("'", "''")) + "_seq')";
            enqueue(command.CommandText);
            NpgsqlDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                return_value = System.Convert.ToInt32(reader.GetInt64(0));
            }
            reader.Close();
            return return_value;
        }
        /// ////////////////////////////////////////////////////////////////        

        #endregion


        #region Methoden von IDB_Connection

        /// <summary>
        /// The server process that Connect got; still answered after Close.
        /// </summary>
        public int ConnectionID
        {
            get { return processID; }
        }

        /// <summary>
        /// Not supported for PgSQL, always returns 0.
        /// </summary>
        /// <param name="id"></param>
        public int KillConnection(int id)
        {
            return 0;
        }//end KillConnection

        /// <summary>
        /// Asks the server for an answer; false when none comes.
        /// </summary>
        public bool Ping()
        {
            try
            {
                using (NpgsqlCommand ping = new NpgsqlCommand("SELECT 1", connection))
                {
                    ping.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Properties
        public string Server
        {
            get { return server; }
        }
        public uint Port
        {
            get { return port; }
        }
        public string ServerInfo
        {
            get { return server_info; }
        }
        public string ClientInfo
        {
            get { return client_info; }
        }
        public long ServerVers
        {
            get
            {
                if (this.serverVers == -1)
                {
                    this.serverVers = DbTools.StripVersion(server_info);
                    Trace.WriteLine("Server_Vers: " + this.serverVers, "PgSQL");
                }
                return this.serverVers;
            }
        }
        public long ClientVers 
        {
            get
            {
                if (this.clientVers == -1)
                {
                    this.clientVers = DbTools.StripVersion(client_info);
                    Trace.WriteLine("Client_Vers: " + this.clientVers, "PgSQL");
                }
                return this.clientVers;
            }
        }

        public SERVER_TYPE ServerType
        {
            get { return SERVER_TYPE.POSTGRESQL; }
        }

        public Encoding Encoding
        {
            get { return encoding; }
        }

        /// <summary>
        /// getSQLLikeFuncNameString(...) returns a Database dependent SQL function name -> CONCAT ...
        /// Ein ansonsten fuer alle DBVs generischer Code benoetigt DBV spezifische Datenbankfunktionen
        /// fuer SQL Befehle. Beispiel: SQLServer CONCAT        
        /// wird über DB_Connection.GetDB_Functions() abgefragt sofern das Objekt sichtbar ist.
        /// </summary>
        public DatabaseLibrary.Dal.Functions Functions
        {
            get { return functions; }
        }//end property getSQLLikeFuncNameString
        #endregion

        #region Protokoll der Anweisungen
        /// <summary>
        /// Cap for the trace of recent statements; enqueue drops the oldest entry once 16 are held.
        /// </summary>
        private const int maxQueueSize = 16;
        private Queue<string> cmdQueue = new Queue<string>(maxQueueSize);
        private bool bCmdQueue = false;
        private StreamWriter sw = null;

        /// <summary>
        /// Records a statement, with its ? as the caller gave them, in the queue and in the log
        /// file, each only while switched on.
        /// </summary>
        private void enqueue(string query)
        {
            if (bCmdQueue)
            {
                if (cmdQueue.Count == maxQueueSize)
                    cmdQueue.Dequeue();
                cmdQueue.Enqueue(query);
            }
            if (sw != null) sw.WriteLine(query + ";\r\n");
        }

        public void EnableCmdQueue(bool On)
        {
            bCmdQueue = On;
        }

        /// <summary>
        /// The last 16 statements, oldest first; null when none has been recorded.
        /// </summary>
        public List<string> GetCommandStrings
        {
            get { return cmdQueue.Count != 0 ? new List<string>(cmdQueue) : null; }
        }

        /// <summary>
        /// Appends every statement of this connection to PgSQL_Log_yyyy-MM-dd_ConnectionID.txt
        /// in the temp directory until switched off.
        /// </summary>
        public void EnableFileLogging(bool On)
        {
            if (On && sw == null)
            {
                sw = new StreamWriter(Path.GetTempPath() + "PgSQL_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + ConnectionID + ".txt", true);
                sw.AutoFlush = true;
            }
            else if (!On && sw != null)
            {
                sw.Close();
                sw = null;
            }
        }

        public void WriteFileLogEntry(string Msg)
        {
            if (sw != null) sw.WriteLine(Msg);
        }
        #endregion

    }//end class DB_PostgreSQLConnection
}// namespace DatabaseLibrary.PostgreSQL
#endregion
