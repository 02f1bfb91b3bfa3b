/*
 * Declares the shared vocabulary of the database layer. Enums name the maintenance states, the
 * error categories, the optional server features and the interface and server kinds. Interfaces
 * extend ADO.NET's IDbConnection, IDbTransaction, IDataReader and IDataRecord with query helpers,
 * nesting counters, name-based and null-safe getters and FenvitoDate access. A row contract
 * exposes an ID that is marked with the non-serialisable attribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace DatabaseLibrary
{
    /// <summary>
    /// Installation, DbUpdate and Done are numbered 0 to 2, and Pending stands apart at 99.
    /// </summary>
    public enum DB_Wartung
    {
        Installation = 0,
        DbUpdate = 1,
        Done = 2,

        Pending = 99,
        /// <summary>
        /// 1 &lt;&lt; 28 is 268435456, a single bit that overlaps none of the bits of the other
        /// members.
        /// </summary>
        EinrichtungsKey = 1 << 28
    }

    public enum DB_EXCEPTIONS
    {
        AccessDeniedException,
        ConstraintException,
        DeadlockException,
        DuplicateEntryException,
        GrantException,
        CantConnectException,
        LostConnectionException,
        ServerShutDown,
        TableNotLockedException,
        TimeoutException,
        UnknownException
    }

    /// <summary>
    /// HasFeature on the connection interface takes one of these members, so callers can test a
    /// capability before relying on it.
    /// </summary>
    public enum DB_FEATURES
    {
        SelectLimit,
        ColumnReorder
    }

    /// <summary>
    /// Internal to the library. Every query helper takes a statement string plus zero or more
    /// Parameter values through params, so a call without parameters is allowed.
    /// </summary>
    internal interface IDB_Connection : IDbConnection
    {
        void Connect(string database, string server, uint port, string login, string password);
        int KillConnection(Int32 id);
        IDataReader getResultReader(string selectanw, params Parameter[] parms);
        IList getSingleRow(string selectanw, params Parameter[] parms);
        IList getSingleRow_Raw(string selectanw, params Parameter[] parms);
        IList getSingleColumn(string selectanw, params Parameter[] parms);
        IList getSingleColumn_Raw(string selectanw, params Parameter[] parms);
        /// <summary>
        /// Unlike the untyped IList helpers, this one returns the column already typed as a List of
        /// int.
        /// </summary>
        List<int> getSingleColumn_Int32(string selectanw, params Parameter[] parms);
        int nonquery(string selectanw, params Parameter[] parms);
        /// <summary>
        /// A blob is addressed by table name, blob column, id column and an int id value, so each
        /// call reads or writes at most the row or rows matching that id.
        /// </summary>
        byte[] ReadBlob(string table, string picCol, string idCol, int id);
        void WriteBlob(string table, string picCol, string idCol, int id, byte[] data);
        bool HasFeature(DB_FEATURES Feature);
        void WriteFileLogEntry(string Msg);
        void EnableFileLogging(bool On);
        void EnableCmdQueue(bool On);
        bool Ping();

        String Server { get; }
        uint Port { get; }
        int ConnectionID { get; }

        String ServerInfo { get; }
        string ClientInfo { get; }
        long ServerVers { get; }
        long ClientVers { get; }
        int GetInsertID(String Table);
        String GetCommandString { get; }
        List<String> GetCommandStrings { get; }

        System.Text.Encoding Encoding { get; }
        Dal.Functions Functions { get; }

        SERVER_TYPE ServerType { get; }
    }

    /// <summary>
    /// Adds three read-only counters to IDbTransaction; the interface itself does not set their
    /// values.
    /// </summary>
    public interface IDbTransactionEx : IDbTransaction
    {
        bool InTransaction { get; }
        int TransactionLevel { get; }
        int TransactionNumber { get; }
    }

    public interface I_ErrorDialogHelper
    {
        System.Windows.Forms.Form CreateErrorDialog(Exception e, string sqlstatement);
    }

    public enum DB_INTERFACE { UNKNOWN = 0, MySQL_Direct = 1, PostgreSQL = 2 };

    /// <summary>
    /// Unknown is 0 and the remaining members take 1 to 9 in declaration order, so inserting a
    /// member would renumber those after it.
    /// </summary>
    public enum DB_TYPE { Unknown = 0, DB2, Informix, Interbase, MSSQL, MySQL, Oracle, PostgreSQL, Sybase, Firebird };

    /// <summary>
    /// Allgemeine Schnittstelle für Data.IDataReader
    /// </summary>
    public interface IDataReaderEx : IDataReader, IDataRecordEx
    {
        int Rows { get; }
    }

    /// <summary>
    /// Allgemeine Schnittstelle für Data.IDataRecord
    /// </summary>
    public interface IDataRecordEx : IDataRecord
    {
        Object GetValue(String name);
        byte[] GetBlob(String name);
        bool GetBoolean(String name);
        bool GetNullsafeBoolean(string name);
        bool GetNullsafeBoolean(int i);
        byte GetByte(String name);
        long GetBytes(String name, long fieldOffset, byte[] buffer, int bufferoffset, int length);
        sbyte GetSByte(int i);
        sbyte GetSByte(string name);
        char GetChar(String name);
        long GetChars(String name, long fieldoffset, char[] buffer, int bufferoffset, int length);
        IDataReader GetData(String name);
        DateTime GetDateTime(String name);
        decimal GetDecimal(String name);
        decimal GetNullsafeDecimal(string name);
        decimal GetNullsafeDecimal(int i);
        double GetDouble(String name);
        Type GetFieldType(String name);
        float GetFloat(String name);
        Guid GetGuid(String name);
        Int16 GetInt16(String name);
        Int32 GetInt32(String name);
        Int64 GetInt64(String name);
        String GetString(String name);
        bool IsDBNull(String name);
        FenvitoDate GetFenvitoDate(int i);
        FenvitoDate GetFenvitoDate(string name);
        String GetNullsafeString(string name);
        String GetNullsafeString(int i);
        Int32 GetNullsafeInt(string name);
        Int32 GetNullsafeInt(string name, int DefaultValue);
        Int32 GetNullsafeInt(int id);
        Int32 GetNullsafeInt(int id, int DefaultValue);
        Int32 TryGetOrdinal(string name);
        MemoryStream GetStream(int i);
        MemoryStream GetStream(string name);
    }

    public interface IDatabaseRow
    {
        /// <summary>
        /// The AttributeUsage on FenvitoNonSerialisableAttribute allows this placement on a
        /// property.
        /// </summary>
        [Misc.FenvitoNonSerialisable]
        int ID { get; }
    }
}
