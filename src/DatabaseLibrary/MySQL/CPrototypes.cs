using System.Runtime.InteropServices;


// The MySQL C API under the library name of the Windows program; on Mono DatabaseLibrary.dll.config
// maps libmysql.dll to libmariadb.so.3. "unsigned long" is taken as 64 bits wide (ulong), as it is
// on Linux x86_64.

namespace DatabaseLibrary.MySQL
{
  /// <summary>
  /// The column description the client library keeps per field of a result (MYSQL_FIELD).
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  internal unsafe struct MYSQL_FIELD
  {
    public sbyte* name;
    public sbyte* org_name;
    public sbyte* table;
    public sbyte* org_table;
    public sbyte* db;
    public sbyte* catalog;
    public sbyte* def;
    public ulong  length;
    public ulong  max_length;
    public uint   name_length;
    public uint   org_name_length;
    public uint   table_length;
    public uint   org_table_length;
    public uint   db_length;
    public uint   catalog_length;
    public uint   def_length;
    public uint   flags;
    public uint   decimals;
    public uint   charsetnr;
    public int    type;
    public void*  extension;
  }

  internal static unsafe class CPrototypes
  {
    private const string DLL = "libmysql.dll";

    /// <summary>
    /// mysql_option MYSQL_SET_CHARSET_NAME: the character set the connection talks in.
    /// </summary>
    internal const int MYSQL_SET_CHARSET_NAME = 7;

    /// <summary>
    /// charsetnr of the binary pseudo character set, which BLOB and VARBINARY columns carry.
    /// </summary>
    internal const uint BINARY_CHARSETNR = 63;

    /// <summary>
    /// Bit of MYSQL_FIELD.flags that marks an UNSIGNED number column.
    /// </summary>
    internal const uint UNSIGNED_FLAG = 32;

    [DllImport(DLL)] public static extern void* mysql_init(void* mysql);
    [DllImport(DLL)] public static extern int mysql_options(void* mysql, int option, string arg);
    [DllImport(DLL)] public static extern void* mysql_real_connect(void* mysql, string host, string user, string passwd, string db, uint port, string unix_socket, ulong clientflag);
    [DllImport(DLL)] public static extern void mysql_close(void* mysql);
    [DllImport(DLL)] public static extern int mysql_select_db(void* mysql, string db);
    [DllImport(DLL)] public static extern int mysql_ping(void* mysql);
    [DllImport(DLL)] public static extern int mysql_kill(void* mysql, ulong pid);
    [DllImport(DLL)] public static extern int mysql_errno(void* mysql);
    [DllImport(DLL)] public static extern sbyte* mysql_error(void* mysql);
    [DllImport(DLL)] public static extern uint mysql_thread_id(void* mysql);
    [DllImport(DLL)] public static extern sbyte* mysql_get_server_info(void* mysql);
    [DllImport(DLL)] public static extern sbyte* mysql_get_client_info();
    [DllImport(DLL)] public static extern ulong mysql_insert_id(void* mysql);
    [DllImport(DLL)] public static extern uint mysql_real_escape_string(void* mysql, byte[] to, byte[] from, ulong length);

    [DllImport(DLL, EntryPoint = "mysql_real_query")] private static extern int _mysql_real_query(void* mysql, byte[] query, ulong length);

    /// <summary>
    /// Sends the first <paramref name="length"/> characters of the query in the character set of
    /// the connection (MySQL_Connection.encoding), with their length in bytes.
    /// </summary>
    public static int mysql_real_query(void* mysql, string query, uint length)
    {
      byte[] q = MySQL_Connection.encoding.GetBytes(query.Substring(0, (int)length));
      return _mysql_real_query(mysql, q, (ulong)q.Length);
    }

    [DllImport(DLL)] public static extern void* mysql_store_result(void* mysql);
    [DllImport(DLL)] public static extern void mysql_free_result(void* result);
    [DllImport(DLL)] public static extern uint mysql_field_count(void* mysql);
    [DllImport(DLL)] public static extern uint mysql_affected_rows(void* mysql);
    [DllImport(DLL)] public static extern uint mysql_warning_count(void* mysql);
    [DllImport(DLL)] public static extern uint mysql_num_fields(void* result);
    [DllImport(DLL)] public static extern MYSQL_FIELD* mysql_fetch_field_direct(void* result, uint fieldnr);
    [DllImport(DLL)] public static extern sbyte** mysql_fetch_row(void* result);
    [DllImport(DLL)] public static extern ulong* mysql_fetch_lengths(void* result);
  }
}
