/*
 * Checks that GetDateTime reports the server's time, not the client's. The session clock is set
 * five hours ahead of UTC and then back to UTC, on both interfaces. A second test redirects
 * descriptor 2 through libc dup and dup2 while ServerZeitAbrufen runs, then reads the time it
 * wrote after "SetSystemTime: ".
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace DatabaseLibrary.Tests
{
    public class ServerTimeTests
    {
        /// <summary>
        /// These imports need a loadable libc.
        /// </summary>
        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern int dup2(int fd, int fd2);

        static void AssertNear(DateTime expected, DateTime actual)
        {
            // A tolerance of five seconds either way.
            Assert.InRange((actual - expected).TotalSeconds, -5, 5);
        }

        // The server session runs five hours east of UTC, so its time is not the client's.
        [Theory]
        [InlineData("MYSQL_DIRECT", "SET time_zone = '+05:00'", "SET time_zone = '+00:00'")]
        [InlineData("POSTGRESQL", "SET TIME ZONE 'Asia/Karachi'", "SET TIME ZONE 'UTC'")]
        public void GetDateTimeGivesTheServersTime(string iface, string plusFive, string utc)
        {
            using (var db = Servers.Open(iface))
            {
                // The expected server time is the UTC time plus five hours, taken before the
                // session's zone is changed.
                DateTime serverNow = DateTime.UtcNow.AddHours(5);
                db.nonquery(plusFive);
                AssertNear(serverNow, db.GetDateTime());

                // Within the hour the time is computed from the tick count: no query sees the new zone.
                db.nonquery(utc);
                AssertNear(serverNow, db.GetDateTime());
                Assert.Equal(db.GetDateTime().Date, db.GetDate());

                // With ServerZeitVerwenden off, GetDateTime gives the client's local time, while
                // GetDateTime(true) still gives the server's time.
                db.ServerZeitVerwenden = false;
                AssertNear(DateTime.Now, db.GetDateTime());
                AssertNear(serverNow, db.GetDateTime(true));
            }
        }

        [Fact]
        public void ServerZeitAbrufenQueriesAgainAndSetsTheSystemTime()
        {
            string file = Path.GetTempFileName();
            using (var db = Servers.Open("MYSQL_DIRECT"))
            {
                // The first call happens before the zone change, so ServerZeitAbrufen has to query
                // again to see +05:00.
                db.GetDateTime();
                db.nonquery("SET time_zone = '+05:00'");
                DateTime serverNow = DateTime.UtcNow.AddHours(5);
                // Descriptor 2 is saved, pointed at the capture file and restored before the file
                // is closed, so the output ServerZeitAbrufen sends to descriptor 2 lands in the
                // file.
                int saved = dup(2);
                using (var capture = File.OpenWrite(file))
                {
                    dup2((int)capture.SafeFileHandle.DangerousGetHandle(), 2);
                    db.ServerZeitAbrufen();
                    dup2(saved, 2);
                }
                string line = File.ReadAllText(file).Trim();
                Assert.StartsWith("SetSystemTime: ", line);
                // The 23 characters after the 15-character prefix are parsed as a time.
                DateTime set = DateTime.Parse(line.Substring(15, 23));
                // The server's wall time is marked Unspecified, so ToUniversalTime converts it
                // from local time to UTC, and that is the value expected in the line.
                AssertNear(DateTime.SpecifyKind(serverNow, DateTimeKind.Unspecified).ToUniversalTime(), set);
            }
            File.Delete(file);
        }
    }
}
