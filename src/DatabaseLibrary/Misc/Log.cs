using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace DatabaseLibrary.Misc {

    /// <summary>
    /// Perform file logging into the user's temp directory.
    /// </summary>
    public static class Log {
        #region interne Variable Statics
        static StreamWriter sw = null;
        static FileStream fs = null;
        #endregion interne Variable Statics

        #region LoggerOffline
        /// <summary>
        /// check, if logging has ended
        /// </summary>
        public static bool LoggerOffline {
            get { return fs == null; }
        }
        #endregion LoggerOffline

        #region Logger
        /// <summary>
        /// the logging routine, CheckRegistry currently is unused
        /// </summary>
        /// <param name="Line"></param>
        /// <param name="CheckRegistry"></param>
        public static void Logger(string Line, bool CheckRegistry) {
            if (!Log.LoggerOffline)
                Logger(Line);
        }

        /// <summary>
        /// writes one line into the log file in the standard format of ZpAv_PerfTool
        /// </summary>
        /// <param name="Line">the line to be logged</param>
        public static void Logger(string Line) {
            try {
                // Opens the file on first use or after a failure reset it; names carry the day and
                // a suffix 1 to 9, so a file locked by another process moves on to the next
                // suffix.
                if (fs == null) {
                    int i;
                    for (i = 1; i < 10; i++) {
                        try {
                            fs = new FileStream(Path.GetTempPath() + "ZpAv_LogPerf_" +
                                DateTime.Now.ToString("yyyy-MM-dd") + "_" + i + ".txt",
                              FileMode.Append, FileAccess.Write, FileShare.Read);
                            break;
                        } catch (Exception) {
                            // When all nine fail, the line is dropped and later calls try again.
                            if (i == 9)
                                return;
                        }
                    }
                    sw = new StreamWriter(fs);
								
                    // ProgrammName,Version für Logger aufbereiten
                    string sProgVersion;
                    try {
                        sProgVersion = Assembly.GetEntryAssembly().FullName.Split(',')[1];
                    } catch {
                        sProgVersion = "";
                    }

                    try {
                        // Header line written once per opened file: timestamp, user name and
                        // version.
                        sw.WriteLine(string.Format("{0:yyyy-MM-ddTHH:mm:ss.fff} 000000 U {1};{2}", DateTime.Now, Environment.UserName, sProgVersion));
                        sw.Flush();
                    } catch (Exception ex) {
                        Trace.WriteLine("EXC: " + ex.Message, "Logger");
                    }
                }

                Trace.WriteLine(Line, "---> PerfLog");
                sw.WriteLine(Line);
                sw.Flush();
            } catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine("EXC: " + ex.Message, "Logger");
                try {
                    fs.Close();
                } catch {
                }
                fs = null;
                sw = null;
            }// try
        }
        #endregion Logger
    }
}
