/*
 * Builds a three-row MariaDB table, loads it into a FenvitoDataTable with one extra named field,
 * then works through row views, modification flags, added and deleted rows and both enumerators
 * over that one table. FenvitoDataRow views and ZDT_Enumerator work on the table's shared rows, so
 * a delete or an object stored through one of them shows up in the others. The plain enumerator
 * from GetEnumerator throws on MoveNext and Reset once a row has been deleted under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DatabaseLibrary.Tests
{
    public class FenvitoDataTableTests
    {
        [Fact]
        public void HoldsAResultWithRowViewsAndEnumerators()
        {
            FenvitoDataTable zdt;
            using (var db = Servers.Open("MYSQL_DIRECT"))
            {
                db.nonquery("DROP TABLE IF EXISTS zdt_artikel");
                db.nonquery("CREATE TABLE zdt_artikel (id INT PRIMARY KEY, name VARCHAR(40))");
                // The first name is bound through the ? rather than written as a literal, so the
                // GetString check below reads back an umlaut written through a parameter.
                db.nonquery("INSERT INTO zdt_artikel VALUES (1, ?), (2, 'Birnen'), (3, 'Kirschen')", new Parameter("name", "Äpfel"));
                using (var reader = db.getResultReader("SELECT id, name FROM zdt_artikel ORDER BY id"))
                    zdt = new FenvitoDataTable(reader, "Preis");
            }
            // There are three rows and two reader columns, plus one auxiliary field from the
            // "Preis" argument. That field starts as null and, as the asserts below show, is found
            // by name without regard to case.
            Assert.Equal(new[] { 3, 2, 1 }, new[] { zdt.RowCount, zdt.FieldCount, zdt.AuxFieldCount });

            var first = new FenvitoDataRow(zdt, zdt.table[0]);
            var third = new FenvitoDataRow(zdt, zdt.table[2]);
            Assert.Equal("Äpfel", first.GetString("NAME"));
            Assert.Null(first["preis"]);
            Assert.False(first.IsModified);
            first["Preis"] = 1.5m;
            Assert.True(first.IsModified);
            first.SetRowUnmodified();
            Assert.False(first.IsModified);
            Assert.Throws<IndexOutOfRangeException>(() => zdt.GetOrdinal("gibtsnicht"));

            FenvitoDataRow added = zdt.AddRow();
            added["id"] = 4;
            Assert.True(added.IsNew && added.IsModified);
            added.SetRowUnmodified();
            Assert.False(added.IsNew);

            // A row view keeps its own row while an earlier row is deleted.
            new FenvitoDataRow(zdt, zdt.table[1]).Delete();
            Assert.Equal("Kirschen", third.GetString("name"));
            // Cursor is 1 because, after the delete, the former third row sits at index 1.
            Assert.Equal(1, third.Cursor);

            var ids = new List<int>();
            var rows = new ZDT_Enumerator(zdt);
            while (rows.MoveNext())
            {
                var row = (FenvitoDataRow)rows.Current;
                ids.Add(row.GetInt32("id"));
                // The ObjektIndex slot takes a per-row object, and casting zdt yields exactly
                // these objects in row order. The deleted id 2 is not visited.
                row[row.ObjektIndex] = "Objekt " + row.GetInt32("id");
            }
            Assert.Equal(new[] { 1, 3, 4 }, ids);
            Assert.Equal(new object[] { "Objekt 1", "Objekt 3", "Objekt 4" }, zdt.Cast<object>().ToArray());

            var objects = zdt.GetEnumerator();
            Assert.True(objects.MoveNext());
            zdt.DeleteRow(0);
            Assert.Throws<InvalidOperationException>(() => objects.MoveNext());
            Assert.Throws<InvalidOperationException>(() => objects.Reset());
        }
    }
}
