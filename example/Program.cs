// Beispiel: öffnet eine DB_Connection auf dem lokalen Server für das Interface der Kommandozeile
// (MYSQL_DIRECT, MYSQL_ODBC oder POSTGRESQL), schreibt, liest und ändert ein paar Zeilen.
using System;
using DatabaseLibrary;

class Program
{
    static void Main(string[] args)
    {
        // The first argument is upper-cased, so "postgresql" also picks PostgreSQL. Without
        // arguments the MYSQL_DIRECT interface is used.
        string iface = args.Length > 0 ? args[0].ToUpper() : "MYSQL_DIRECT";
        bool pg = iface == "POSTGRESQL";

        // The port follows the interface: 5432 for PostgreSQL, 3306 for both MySQL interfaces. The
        // using block disposes the connection at the end.
        using (var db = new DB_Connection(iface, "fenvito_test", "127.0.0.1", pg ? 5432u : 3306u, "fenvito", "fenvito"))
        {
            db.EnableExceptionsPermanent = true;
            Console.WriteLine("Server: " + db.ServerInfo);

            db.nonquery("DROP TABLE IF EXISTS beispiel_kunde");
            // Only the blob column type differs between the servers: BYTEA on PostgreSQL, BLOB on
            // MySQL.
            db.nonquery("CREATE TABLE beispiel_kunde (id INT PRIMARY KEY, name VARCHAR(60), bild " + (pg ? "BYTEA" : "BLOB") + ")");
            // MySQL_Connection fills each ? with the parameters in their order, not by their
            // names.
            db.nonquery("INSERT INTO beispiel_kunde (id, name) VALUES (?, ?)", new Parameter("id", 1), new Parameter("name", "Müller & Söhne"));
            db.nonquery("INSERT INTO beispiel_kunde (id, name) VALUES (?, ?)", new Parameter("id", 2), new Parameter("name", "Schmidt GmbH"));

            // Blobs liegen in einer Tabelle aus ID und Daten.
            db.nonquery("DROP TABLE IF EXISTS beispiel_bild");
            db.nonquery("CREATE TABLE beispiel_bild (id INT PRIMARY KEY, bild " + (pg ? "BYTEA" : "BLOB") + ")");
            // The row must exist first, because WriteBlob only updates an existing row with this
            // id.
            db.nonquery("INSERT INTO beispiel_bild (id) VALUES (?)", new Parameter("id", 1));
            db.WriteBlob("beispiel_bild", "bild", "id", 1, new byte[] { 0x47, 0x49, 0x46, 0x00, 0xFF });
            // Prints the bytes read back as hyphen-separated hex pairs.
            Console.WriteLine("Blob: " + BitConverter.ToString(db.ReadBlob("beispiel_bild", "bild", "id", 1)));

            using (DataReaderEx reader = db.getResultReaderEx("SELECT id, name FROM beispiel_kunde ORDER BY id"))
            {
                while (reader.Read())
                    Console.WriteLine(reader.GetInt32("id") + ": " + reader.GetString("name"));
            }

            Console.WriteLine("Serverzeit: " + db.GetDateTime());

            // Eine Änderung in einer Transaktion.
            try
            {
                // If BeginTransaction or the UPDATE throws, Commit and the read-back are skipped,
                // and the catch prints the message.
                db.BeginTransaction();
                db.nonquery("UPDATE beispiel_kunde SET name = ? WHERE id = ?", new Parameter("name", "Schmidt & Co. KG"), new Parameter("id", 2));
                db.Commit();
                Console.WriteLine("Geändert: " + db.gettext("SELECT name FROM beispiel_kunde WHERE id = ?", new Parameter("id", 2)));
            }
            catch (Exception e)
            {
                Console.WriteLine("Transaktion: " + e.Message);
            }
        }
    }
}
