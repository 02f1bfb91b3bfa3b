/*
 * Database server kinds with fixed integer values from 0 to 7, ending with NOT_SUPPORTED.
 */
namespace DatabaseLibrary {
    public enum SERVER_TYPE {
        MARIA_DB = 0,
        MYSQL_COMMUNITY = 1,
        MYSQL_ENTERPRISE = 2,
        MS_SQL_ENTERPRISE = 3,
        MS_SQL_CE = 4,
        POSTGRESQL = 5,
        ORACLE = 6,
        NOT_SUPPORTED = 7
    }
}
