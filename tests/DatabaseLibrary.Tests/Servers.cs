/*
 * Connection settings for the local test database servers, with a helper that opens a connection
 * on the right port for a given interface string.
 */
using DatabaseLibrary;

namespace DatabaseLibrary.Tests
{
    /// <summary>
    /// The local servers that scripts/start-servers.sh starts.
    /// </summary>
    static class Servers
    {
        public const string Host = "127.0.0.1";
        public const uint MariaDbPort = 3306;
        public const uint PostgreSqlPort = 5432;
        public const string User = "fenvito";
        public const string Password = "fenvito";
        public const string Database = "fenvito_test";

        public static DB_Connection Open(string iface)
        {
            // Only the exact, case-sensitive string "POSTGRESQL" selects 5432; any other value,
            // including lowercase "postgresql", falls back to the MariaDB port 3306.
            uint port = iface == "POSTGRESQL" ? PostgreSqlPort : MariaDbPort;
            var db = new DB_Connection(iface, Database, Host, port, User, Password);
            db.EnableExceptionsPermanent = true;
            return db;
        }
    }
}
