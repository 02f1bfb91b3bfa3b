// PLACEHOLDER: replaced by the MYSQL_ODBC work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
namespace DatabaseLibrary.ODBC
{
    internal class DB_ODBCConnection : IDB_Connection
    {
        internal int TransactionLevel { get; set; }
        internal int ReconnectionID { get; set; }
        public int ConnectionID { get; set; }
        internal int _MaxPacketSize;
        internal unsafe void* handle;
        internal bool bSQL_Debug;
        internal System.IO.StreamWriter sw;
        internal static TimeSpan ts;
        internal int LastError;
        internal string GetMySqlError() { throw new NotImplementedException(); }
        internal int Get_TDCC_Counter() { throw new NotImplementedException(); }
        internal string Escape(byte[] b) { throw new NotImplementedException(); }
        public int nonquery(string selectanw, params Parameter[] parms) { throw new NotImplementedException(); }
        public void Connect(string database, string server, uint port, string login, string password) { throw new NotImplementedException(); }
        public int KillConnection(Int32 id) { throw new NotImplementedException(); }
        public IDataReader getResultReader(string selectanw, params Parameter[] parms) { throw new NotImplementedException(); }
        public IList getSingleRow(string selectanw, params Parameter[] parms) { throw new NotImplementedException(); }
        public IList getSingleRow_Raw(string selectanw, params Parameter[] parms) { throw new NotImplementedException(); }
        public IList getSingleColumn(string selectanw, params Parameter[] parms) { throw new NotImplementedException(); }
        public IList getSingleColumn_Raw(string selectanw, params Parameter[] parms) { throw new NotImplementedException(); }
        public List<int> getSingleColumn_Int32(string selectanw, params Parameter[] parms) { throw new NotImplementedException(); }
        public byte[] ReadBlob(string table, string picCol, string idCol, int id) { throw new NotImplementedException(); }
        public void WriteBlob(string table, string picCol, string idCol, int id, byte[] data) { throw new NotImplementedException(); }
        public bool HasFeature(DB_FEATURES Feature) { throw new NotImplementedException(); }
        public void WriteFileLogEntry(string Msg) { throw new NotImplementedException(); }
        public void EnableFileLogging(bool On) { throw new NotImplementedException(); }
        public void EnableCmdQueue(bool On) { throw new NotImplementedException(); }
        public bool Ping() { throw new NotImplementedException(); }
        public String Server { get { throw new NotImplementedException(); } }
        public uint Port { get { throw new NotImplementedException(); } }
        public String ServerInfo { get { throw new NotImplementedException(); } }
        public string ClientInfo { get { throw new NotImplementedException(); } }
        public long ServerVers { get { throw new NotImplementedException(); } }
        public long ClientVers { get { throw new NotImplementedException(); } }
        public int GetInsertID(String Table) { throw new NotImplementedException(); }
        public String GetCommandString { get { throw new NotImplementedException(); } }
        public List<String> GetCommandStrings { get { throw new NotImplementedException(); } }
        public System.Text.Encoding Encoding { get { throw new NotImplementedException(); } }
        public Dal.Functions Functions { get { throw new NotImplementedException(); } }
        public SERVER_TYPE ServerType { get { throw new NotImplementedException(); } }
        public IDbTransaction BeginTransaction() { throw new NotImplementedException(); }
        public IDbTransaction BeginTransaction(IsolationLevel il) { throw new NotImplementedException(); }
        public void ChangeDatabase(string databaseName) { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
        public IDbCommand CreateCommand() { throw new NotImplementedException(); }
        public void Open() { throw new NotImplementedException(); }
        public string ConnectionString { get; set; }
        public int ConnectionTimeout { get { throw new NotImplementedException(); } }
        public string Database { get { throw new NotImplementedException(); } }
        public ConnectionState State { get { throw new NotImplementedException(); } }
        public void Dispose() { throw new NotImplementedException(); }
    }
}

