// ADO.NET ODBC adjustments: MySQL/MariaDB über unixODBC und MariaDB Connector/ODBC

#region using ...
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using DatabaseLibrary.Misc;
#endregion

#region Project
namespace DatabaseLibrary.ODBC
{
    /// <summary>
    /// Verbindung zu MySQL/MariaDB über den ODBC-Treiber "MariaDB Unicode" (odbcinst.ini).
    /// Die Werte der Parameter werden an die ?-Platzhalter gebunden, nicht in den Text eingesetzt.
    /// </summary>
    internal class DB_ODBCConnection : DatabaseLibrary.IDB_Connection
    {
        private uint port;

        private OdbcConnection connection;
        /// <summary>
        /// The last statement; its command is disposed right after execution, so every statement
        /// frees its server-side prepared statement, and a reader stays readable until closed.
        /// </summary>
        private OdbcCommand command;
        /// <summary>
        /// The last transaction begun; every command has to name it while it is open.
        /// </summary>
        private OdbcTransaction transaction;

        #region common getSQLLikeFuncNameString-member
        private static DatabaseLibrary.Dal.Functions functions = new DatabaseLibrary.MySQL.MySQL_Functions();
        #endregion

        private string server       = "";
        private string server_info  = "";
        private int connectionID;

        /// <summary>
        /// Trace of recent statements as in MySQL_Command: the oldest is dropped once 16 are held.
        /// </summary>
        private const int maxQueueSize = 16;
        private Queue<string> cmdQueue = new Queue<string>(maxQueueSize);
        private bool enableCmdQueue = false;

        private StreamWriter sw = null;

        #region Constructors
        public DB_ODBCConnection()
        {
            connection = new OdbcConnection();
        }
        #endregion

        public void Dispose()
        {
            EnableFileLogging(false);
            connection.Dispose();
        }

        /// <summary>
        /// to open a database with these parameters
        /// </summary>
        /// <param name="database"></param>
        /// <param name="server"></param>
        /// <param name="port"></param>
        /// <param name="login"></param>
        /// <param name="password"></param>
        public void Connect(string database, string server, uint port, string login, string password)
        {
            this.server = server;
            this.port = port;
            connection = new OdbcConnection("DRIVER={MariaDB Unicode};" +
                                            "SERVER=" + server + ";" +
                                            "PORT=" + port + ";" +
                                            "DATABASE=" + database + ";" +
                                            "UID=" + login + ";" +
                                            "PWD=" + password);
            connection.Open();

            server_info = (string) getSingleColumn_Raw("SELECT VERSION()")[0];
            // Kept, so the ID is still known after the connection is lost.
            connectionID = Convert.ToInt32(getSingleColumn_Raw("SELECT CONNECTION_ID()")[0]);
        }//end Connect

        public System.Data.ConnectionState State
        {
            get { return connection.State; }
        }

        public string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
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

        /// <summary>
        /// Null rather than an empty list when nothing has been recorded.
        /// </summary>
        public List<string> GetCommandStrings
        {
            get { return cmdQueue.Count != 0 ? new List<string>(cmdQueue.ToArray()) : null; }
        }

        #region methods for transaction

        public IDbTransaction BeginTransaction()
        {
            return transaction = connection.BeginTransaction();
        }

        public IDbTransaction BeginTransaction(IsolationLevel Level)
        {
            return transaction = connection.BeginTransaction(Level);
        }
        #endregion

        void IDbConnection.ChangeDatabase(string Database)
        {
            connection.ChangeDatabase(Database);
        }

        public string Database
        {
            get { return connection.Database; }
        }

        public int ConnectionTimeout
        {
            get { return connection.ConnectionTimeout; }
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

        /// <summary>
        /// MySQL/MariaDB kennen SELECT ... LIMIT und ALTER TABLE ... AFTER.
        /// </summary>
        public bool HasFeature(DB_FEATURES Feature)
        {
            return true;
        }

        /// <summary>
        /// Creates the command for the statement, adds the Parameters' OdbcParameters in order for
        /// the ?-placeholders (a null entry is skipped) and records the statement in the queue and
        /// the log file.
        /// </summary>
        private OdbcCommand NewCommand(string query, Parameter[] parms)
        {
            command = new OdbcCommand(query, connection, transaction);
            if (parms != null)
            {
                foreach (Parameter parm in parms)
                {
                    if (parm != null) command.Parameters.Add(parm.odbcparm);
                }
            }

            if (enableCmdQueue)
            {
                if (cmdQueue.Count == maxQueueSize)
                    cmdQueue.Dequeue();
                cmdQueue.Enqueue(query);
            }
            try { if (sw != null) sw.WriteLine(query + ";\r\n"); } catch (Exception) { }
            return command;
        }

        /// <summary>
        /// Text of a value as the server's text protocol gives it under MYSQL_DIRECT: numbers
        /// with a point whatever the culture, dates as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        private static string ToText(object value)
        {
            if (value is DateTime) return DB_Connection.DateTimeToDBString((DateTime) value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <param name="query">the SQL sentense</param>
        /// <param name="parms">the parameter in the SQL sentense</param>
        public int nonquery(string query, params Parameter[] parms)
        {
            try
            {
                return NewCommand(query, parms).ExecuteNonQuery();
            }
            finally
            {
                // An OdbcParameter belongs to one command at a time: released, so the caller may
                // pass the same Parameter again.
                command.Parameters.Clear();
                command.Dispose();
            }
        }//end nonquery

        public IList getSingleColumn(string selectanw, params Parameter[] parms)
        {
            using (IDataReader reader = getResultReader(selectanw, parms))
            {
                if (reader.FieldCount == 0)
                {
                    return new ArrayList(0);
                }

                if (reader.FieldCount != 1)
                {
                    throw new System.ArgumentException(Sprachtools2.Translate("getSingleColumn darf nicht mehr als eine Spalte zurück liefern."));
                }

                ArrayList result = new ArrayList();
                while (reader.Read())
                {
                    result.Add(ToText(reader.GetValue(0)));
                }
                return result;
            }
        }//end getSingleColumn

        public IList getSingleColumn_Raw(string selectanw, params Parameter[] parms)
        {
            using (IDataReader reader = getResultReader(selectanw, parms))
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
                result.Add(Convert.ToInt32(value));
            }
            return result;
        }

        public IList getSingleRow(string selectanw, params Parameter[] parms)
        {
            using (IDataReader reader = getResultReader(selectanw, parms))
            {
                if (!reader.Read()) return null;

                string[] result = new string[reader.FieldCount];
                int i;

                for (i = 0; i < reader.FieldCount; i++)
                {
                    if (reader.IsDBNull(i)) result[i] = null;
                    else
                        result[i] = ToText(reader.GetValue(i));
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
            using (IDataReader reader = getResultReader(selectanw, parms))
            {
                if (!reader.Read()) return null;

                object[] result = new object[reader.FieldCount];
                int i;

                for (i = 0; i < reader.FieldCount; i++)
                {
                    if (reader.IsDBNull(i))
                        result[i] = null;
                    else
                        result[i] = reader.GetValue(i);
                }
                if (reader.Read())
                {
                    throw new System.Exception(Sprachtools2.Translate("Es wurde mehr als ein Datensatz zurückgeliefert."));
                }
                return result;
            }
        }//end getSingleRow...

        #region Returns a IDataReader for direct processes...
        /// <summary>
        /// The reader keeps the statement after its command is disposed and frees it on Close.
        /// </summary>
        public IDataReader getResultReader(string selectanw, params Parameter[] parms)
        {
            try
            {
                return NewCommand(selectanw, parms).ExecuteReader();
            }
            finally
            {
                command.Parameters.Clear();
                command.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Replaces the binary data stored for the given id:
        /// deletes the former row and inserts the new data, none for null.
        /// </summary>
        public void WriteBlob(string table, string picCol, string idCol, int id, byte[] data)
        {
            nonquery("DELETE FROM " + table + " WHERE " + idCol + "=?", new Parameter(idCol, id));
            if (data != null)
            {
                nonquery("INSERT INTO " + table + " (" + idCol + ", " + picCol + ") VALUES(?, ?)", new Parameter(idCol, id), new Parameter(picCol, data));
            }
        }//end WriteBlob

        /// <summary>
        /// The blob of the row with the id; null without a row or for NULL.
        /// </summary>
        public byte[] ReadBlob(string table, string picCol, string idCol, int id)
        {
            IList row = getSingleRow_Raw("SELECT " + picCol + " FROM " + table + " WHERE " + idCol + "=?", new Parameter(idCol, id));
            return row == null ? null : (byte[]) row[0];
        }//end ReadBlob

        /// <summary>
        /// gives back the insert id of the last insert on this connection
        /// </summary>
        public int GetInsertID(string Table)
        {
            return Convert.ToInt32(getSingleColumn_Raw("SELECT LAST_INSERT_ID()")[0]);
        }

        #endregion

        #region Methoden von IDB_Connection

        public int ConnectionID
        {
            get { return connectionID; }
        }

        /// <summary>
        /// Ends the connection with the id; 0 or the server's error number, as mysql_kill.
        /// </summary>
        public int KillConnection(int id)
        {
            try
            {
                nonquery("KILL ?", new Parameter("id", id));
            }
            catch (OdbcException e)
            {
                return e.Errors[0].NativeError;
            }
            return 0;
        }//end KillConnection

        /// <summary>
        /// False once the server cannot be reached; the ODBC driver does not reconnect.
        /// </summary>
        public bool Ping()
        {
            try
            {
                using (OdbcCommand cmd = new OdbcCommand("SELECT 1", connection, transaction))
                {
                    cmd.ExecuteScalar();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void EnableCmdQueue(bool On)
        {
            enableCmdQueue = On;
        }

        /// <summary>
        /// Writes every statement of this connection to ZpAv_SQL_[Datum]_[ConnectionID].txt in the
        /// temp directory; Off closes the file.
        /// </summary>
        public void EnableFileLogging(bool On)
        {
            if (On && sw == null)
            {
                sw = new StreamWriter(Path.GetTempPath() + "ZpAv_SQL_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + connectionID + ".txt", true);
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

        /// <summary>
        /// ODBC nennt nur den Namen des Treibers, keine Version: ClientVers ist 0.
        /// </summary>
        public string ClientInfo
        {
            get { return connection.Driver; }
        }
        public long ServerVers
        {
            get { return DbTools.StripVersion(server_info); }
        }
        public long ClientVers
        {
            get { return 0; }
        }

        public SERVER_TYPE ServerType
        {
            get { return server_info.Contains("MariaDB") ? SERVER_TYPE.MARIA_DB : SERVER_TYPE.MYSQL_COMMUNITY; }
        }

        /// <summary>
        /// The Unicode driver talks utf8mb4 with the server.
        /// </summary>
        public Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        /// <summary>
        /// getSQLLikeFuncNameString(...) returns a Database dependent SQL function name;
        /// MySQL_Functions as for MYSQL_DIRECT.
        /// </summary>
        public DatabaseLibrary.Dal.Functions Functions
        {
            get { return functions; }
        }
        #endregion
    }//end class DB_ODBCConnection
}// namespace DatabaseLibrary.ODBC
#endregion
