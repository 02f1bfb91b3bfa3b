/*
 * Covers the small helpers: ID comparison and validity in DatensatzToolkit, mapping sbyte, int and
 * bool values onto eTriState, string helpers, and translation through Sprachtools2 together with
 * the exception messages built on it. It also covers host resolution in Resolver and the file
 * logger. The translation hook is a static delegate, so the test that sets it resets it to null in
 * finally. The log test reads the log files directly from the temp directory.
 */
using System;
using System.IO;
using System.Linq;
using DatabaseLibrary.Base;
using DatabaseLibrary.Misc;
using Xunit;

namespace DatabaseLibrary.Tests
{
    public class MiscTests
    {
        /// <summary>
        /// Vergleich compares by ID: two distinct Row instances with ID 5 count as equal.
        /// </summary>
        class Row : IDatabaseRow { public int ID { get; set; } }

        [Fact]
        public void DatensatzToolkitRules()
        {
            Row a = new Row { ID = 5 };
            Assert.True(DatensatzToolkit.Vergleich(null, null));
            Assert.False(DatensatzToolkit.Vergleich(a, null));
            Assert.False(DatensatzToolkit.Vergleich(null, a));
            Assert.True(DatensatzToolkit.Vergleich(a, new Row { ID = 5 }));
            Assert.False(DatensatzToolkit.Vergleich(a, new Row { ID = 6 }));
            Assert.Equal(0, DatensatzToolkit.GetNullSafeID(null));
            Assert.Equal(5, DatensatzToolkit.GetNullSafeID(a));
            // Only positive IDs are valid; negative, zero and null IDs are not.
            Assert.Equal(new[] { false, false, true }, new[] { -3, 0, 1 }.Select(DatensatzToolkit.IsValidID));
            Assert.Equal(new[] { false, false, true }, new int?[] { null, 0, 1 }.Select(DatensatzToolkit.IsValidID));
        }

        [Fact]
        public void TriStateConversions()
        {
            var all = new[] { eTriState.Indeterminate, eTriState.False, eTriState.True, eTriState.True };
            // Negative and null inputs give Indeterminate, zero gives False, and any positive
            // value gives True, 5 and 1000 as well.
            Assert.Equal(all, new sbyte[] { -2, 0, 1, 5 }.Select(TriState.Convert).ToArray());
            Assert.Equal(all, new sbyte?[] { null, 0, 1, 5 }.Select(TriState.Convert).ToArray());
            Assert.Equal(all, new[] { -7, 0, 1, 1000 }.Select(TriState.Convert).ToArray());
            Assert.Equal(all, new int?[] { null, 0, 1, 1000 }.Select(TriState.Convert).ToArray());
            // Even -1 maps to Indeterminate.
            Assert.Equal(eTriState.Indeterminate, TriState.Convert((int?)-1));
            Assert.Equal(new[] { eTriState.False, eTriState.True }, new[] { false, true }.Select(TriState.Convert).ToArray());
        }

        [Fact]
        public void StringHelpers()
        {
            Assert.Equal("", StringHelper.NullSafe_ToString(null));
            Assert.Equal("", StringHelper.NullSafe_ToString(DBNull.Value));
            Assert.Equal("5", StringHelper.NullSafe_ToString(5));
            // The hash of the string fills the upper 32 bits, and the hash of the reversed string
            // is added to it. Because the low part is added rather than OR-ed, a negative low hash
            // lowers the upper half by one.
            Assert.Equal(((long)"Fenvito".GetHashCode() << 32) + "otivneF".GetHashCode(), StringHelper.GetLongHashCode("Fenvito"));
        }

        [Fact]
        public void TranslationAndExceptionMessages()
        {
            // Without a delegate, Translate returns the key and formats it only when arguments are
            // given. A placeholder with no matching argument, such as {1} with one value, stays as
            // text instead of throwing.
            Assert.Equal("a {0}", Sprachtools2.Translate("a {0}"));
            Assert.Equal("a 5", Sprachtools2.Translate("a {0}", 5));
            Assert.Equal("a {1}", Sprachtools2.Translate("a {1}", 5));
            Assert.Equal("Der Datensatz konnte nicht gefunden werden.", new FenvitoRecordNotFoundException().Message);
            // The English duplicate-entry text is rewritten in German, keeping the quoted value
            // and key.
            Assert.Equal("Doppelter Eintrag 'x' für Schlüssel 'PRIMARY'", new FenvitoDuplicateEntryException("Duplicate entry 'x' for key 'PRIMARY'").Message);
            try
            {
                Sprachtools2.translateParamDelegate = (k, v) => "EN:" + string.Format(k, v);
                Assert.Equal("EN:a", new Sprachtools2().iTranslate("a"));
                Assert.Equal("EN:a 5", new Sprachtools2().iTranslate("a {0}", 5));
                Assert.Equal("EN:Der Datensatz konnte nicht gefunden werden.", new FenvitoRecordNotFoundException().Message);
                // Each translatable piece of the message passes through the delegate on its own,
                // which is why one message carries two "EN:" prefixes.
                Assert.Equal("EN:Doppelter Eintrag 'x' EN:für Schlüssel 'P'", new FenvitoDuplicateEntryException("Duplicate entry 'x' for key 'P'").Message);
                Sprachtools2.translateParamDelegate = (k, v) => { throw new InvalidOperationException(); };
                // When the delegate throws, Translate falls back to the key as given, left
                // unformatted in the {0} case.
                Assert.Equal("k", Sprachtools2.Translate("k"));
                Assert.Equal("k {0}", Sprachtools2.Translate("k {0}", 1));
            }
            finally
            {
                Sprachtools2.translateParamDelegate = null;
            }
        }

        [Fact]
        public void ResolverOnLocalhost()
        {
            var r = new Resolver("localhost");
            // Index 0 is the first resolved address, and an index out of range gives null.
            // Contains is true if any of the given addresses matches.
            Assert.Equal("127.0.0.1", r.DottetAddress(0));
            Assert.Null(r.DottetAddress(-1));
            Assert.True(r.Contains("10.0.0.1", "127.0.0.1"));
            Assert.False(r.Contains("127.0.0.2"));
            // A null host yields a resolver with no addresses instead of an exception.
            var failed = new Resolver(null);
            Assert.Null(failed.DottetAddress(0));
            Assert.False(failed.Contains("127.0.0.1"));
            Assert.False(failed.ContainsIPv6("::1"));
        }

        [Fact]
        public void LogWritesIntoTempDirectory()
        {
            string line = "unit-log " + Guid.NewGuid(), second = line + " again";
            Log.Logger(line);
            Assert.False(Log.LoggerOffline);
            Log.Logger(second, true);
            // The log file name is this prefix plus today's date. Opening with FileShare.ReadWrite
            // lets the read succeed while the file may still be open for writing.
            string prefix = "ZpAv_LogPerf_" + DateTime.Now.ToString("yyyy-MM-dd") + "_";
            string text = string.Concat(Directory.GetFiles(Path.GetTempPath(), prefix + "*.txt").Select(f =>
            {
                using (var s = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return s.ReadToEnd();
            }));
            // Each logged line ends with a newline.
            Assert.Contains(line + Environment.NewLine, text);
            Assert.Contains(second + Environment.NewLine, text);
        }
    }
}
