/*
 * Runs SQL text through native MySQL client calls, either handing a stored result to a
 * MySQL_DataReader or returning the affected-row count of a data-changing statement. Both
 * execution paths require an open connection, optionally trace the statement, ping after long idle
 * time, send the query, then read store_result, errno, warning count and field count in a fixed
 * order that the note below depends on. A static constructor decides once per process whether a
 * shared temp-file log is opened, and Profiler writes every statement slower than three seconds
 * there or to the library logger. The remaining IDbCommand members return fixed values, ignore
 * input or throw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Microsoft.Win32;

using DatabaseLibrary.Misc;


// Bei der Kommunikation mit der MySQL-DLL ist große Vorsicht geboten:
//
//    1. Wegen der WARNING_COUNT-Logik darf mysql_query() und mysql_real_query()
//       immer nur EINMAL pro Schleifendurchlauf ausgeführt werden!
//
//    2. Wenn mysql_field_count() gleich 0 ist und mysql_affected_rows() ausgewertet wird,
//       muss die WARNING_COUNT-Logik zuerst ausgewertet werden, sonst kommt es zu einem Hänger!
//



namespace DatabaseLibrary.MySQL
{
  /// <summary>
  /// Represents a SQL statement to execute against a MySQL database (NOT using CLS1.1).
  /// </summary>
  /// <remarks>
  /// SELECT statements should be executed with a MySQL_DataReader object via the ExecuteReaderEx method.
  /// SQL-command that does not return data should be executed with ExecuteNonQuery.
  /// </remarks>

  internal partial class MySQL_Command : IDbCommand, IDisposable
  {
    /// <summary>
    /// Seconds a command may sit idle, measured from its last stamp, before Stamp_n_Ping pings the
    /// server ahead of the next query.
    /// </summary>
    private const int TIMEOUT_FOR_PING = 3600; // Default-Timeout ist 28800 = 8 Stunden.
    /// <summary>
    /// Holds mysql_warning_count from the last execution, read before mysql_affected_rows on both
    /// paths.
    /// </summary>
    private       uint warning_count = 0;

    /// <summary>
    /// Raised by Cancel under a lock and cleared at the start of every reader execution.
    /// </summary>
    internal bool bTryToCancel = false;
    private bool bDisposed = false;

    private string        query = "";
    private int           affected_rows = -1;
    private MySQL_Connection connection = null;
    /// <summary>
    /// Starts at construction and is refreshed by each Stamp_n_Ping, so idle time is per command
    /// instance, not per connection.
    /// </summary>
    private DateTime      timestamp = DateTime.Now;

    /// <summary>
    /// The debug queue is a ring of the 16 most recent traced statements; the 17th drops the
    /// oldest.
    /// </summary>
    private const int     maxQueueSize = 16;
    private Queue<string> cmdQueue = new Queue<string>(maxQueueSize);
    /// <summary>
    /// Statements are queued only when this is set and the connection's SQL debug flag is on, since
    /// enqueue is called only from the debug branches.
    /// </summary>
    internal bool EnableCmdQueue = false;

    /// <summary>
    /// Static, shared by every command in the process; it stays null unless the static constructor
    /// opened a file, and Profiler nulls it after a write failure.
    /// </summary>
    private static StreamWriter sw = null;

    /// <summary>
    /// Runs once per process, so the registry values read here fix the logging choice until
    /// restart.
    /// </summary>
    static MySQL_Command()
    {
      // Wenn im Fenvito-Windows-Registry der "Server-Wert" aus einem Subnetz kommt, ist dies ein "Produktions-PC" und das Logging wird eingeschaltet:
      //
      RegistryKey rk = null;
      try
      {
        // A missing key gives null, leaving sw null and logging off.
        rk = Registry.CurrentUser.OpenSubKey(@"Software\Valnefen\Fenvito");  
        if (rk != null)                                                    
        {
          string server           = rk.GetValue("Server"           , "").ToString();
          string bLogSlowQueries  = rk.GetValue("LogSlowQueries"   , "0"                 ).ToString();
          // The server check uses text prefixes and one exact name; a LogSlowQueries value of "1"
          // enables logging for any server.
          if (server.StartsWith("172.16.2.") || server.StartsWith("172.16.3.") || server == "db.example" || bLogSlowQueries == "1")
          {
            // Das Log-File muss geteilt auf diversen Rechnern angelegt werden.
            //
            FileStream fs = null;
            // FileShare.Read lets other processes read but not write, so a name already held for
            // writing raises an exception and the next numbered suffix 2, 3 up to 9 is tried.
            for (int i = 1; i < 10; i++)
            {
              try
              {
                fs = new FileStream(Path.GetTempPath() + @"ZpAv_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + i + ".txt", FileMode.Append, FileAccess.Write, FileShare.Read);
                break;
              }
              catch (Exception exc)
              {
                // When suffix 9 also fails, the exception reaches the outer catch, which leaves
                // logging off.
                if (i == 9) throw exc;
              }
             
            }
            // AutoFlush writes each line at once, so lines land in the file even if the process
            // ends abruptly.
            sw = new StreamWriter(fs);
            sw.AutoFlush = true;
            // The header time, like Profiler's timestamps, is shifted by the connection's static
            // offset ts.
            sw.WriteLine("--- " + DateTime.Now.Add(MySQL_Connection.ts).ToString() + " ---");
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure, from registry read to file creation, disables logging instead of breaking
        // the type's initialisation.
        Trace.WriteLine("EXC: " + ex.Message, "SQL_Prf");
        sw = null;
      }
      finally 
      {
        if (rk != null) rk.Close();
      }
    }

    public MySQL_Command()
    {
      this.query = "";
    }

    public MySQL_Command(string cmdText)
    {
      this.query = cmdText;
    }

    public MySQL_Command(string cmdText, MySQL_Connection Connection)
    {
      this.query = cmdText;
      this.connection = Connection;
    }

    public MySQL_Command(string cmdText, MySQL_Connection connection, IDbTransaction transaction)
    {
      throw new Exception(ErrMsg.OP_NOT_SUPPORTED);
    }


    /// <summary>
    /// Only drops the connection reference; the connection itself is not closed here, and a second
    /// call returns immediately.
    /// </summary>
    public void Dispose()
    {
      if (bDisposed) return;
      connection = null;
      bDisposed = true;
    }


    // IDbCommand

    public long AffectedRows
    {
      get { return this.affected_rows; }
    }
    public uint WarningCount
    {
      get { return warning_count; }
    }

    //------------

    private static char[] trimChars = new char[] { ' ', '\t' };


    public static string Hex_String(byte[] buffer)
    {
      return _Hex_String(buffer);
    }

    /// <summary>
    /// This is a MySQL-specific method, which supplies the query's behaviour.
    /// Just a wrapper over _ExecuteReader()
    /// </summary>
    /// <returns>read only / forward only MySQL_DataReader to be used for the query's output </returns>
    public MySQL_DataReader ExecuteReaderEx()
    {
      return _ExecuteReader();
    }

    //* Execute the mysql_query() and create DataReader[mysql_store_result()] from output if needed
    //* 1.  All error-conditions determined at ExecuteReaderEx() call-time [after mysql_query()].
    //* 2.  Differentiate cases where NO record set is returned by query [$Queries like INSERT,DELETE]..
    //* 3.  Introduce a bit of retryable behaviour while executing command associated with a open-connection

    private unsafe MySQL_DataReader _ExecuteReader()
    {
      // Clears any earlier Cancel so each execution starts uncancelled.
      this.bTryToCancel = false;

      // Checked before profiling starts, so a closed connection throws without a slow-query log
      // line.
      if (this.connection == null || this.connection.handle == null || this.connection.State != ConnectionState.Open)
      {
        Trace.WriteLine("Not connected.", "MySQL");
        throw new Exception(ErrMsg.NOT_CONNECTED);
      }

      Stopwatch Prf = null;

      long t0 = DateTime.Now.Ticks;
      long t1 = 0;
      long t2 = 0;
      long t3 = 0;

      try
      { 
        // Reset to -1 because the reader path never stores an affected-row count.
        this.affected_rows = -1;
        if (this.connection.bSQL_Debug)
        {
          int a = query.Length;
          int len = a;
          // Over 300 characters the traced text is cut: to 300 if "blob" or "BLOB" occurs in the
          // first 300 characters, otherwise to at most 10000. A 12000-character statement without
          // blob traces 10000 characters plus "...".
          if (a > 300)
          {
            bool bBlob = query.IndexOf("blob", 0, 300) != -1 || query.IndexOf("BLOB", 0, 300) != -1;
            if (bBlob) a = 300;
            else if (a > 10000) a = 10000;
            string qs = query.Substring(0, a);
            Trace.WriteLine(qs, "SQL");
            enqueue(qs);
            try
            {
              if (this.connection.sw != null)
              {
                this.connection.sw.Write(query.Substring(0, a));
                // The ellipsis marks truncation in the per-connection debug file only; the trace
                // line shows the cut text bare.
                if (a < len) this.connection.sw.Write("...");
                this.connection.sw.WriteLine(";\r\n");
              }
            }
            catch (Exception) { }
          }
          else
          {
            Trace.WriteLine(query, "SQL");
            enqueue(query);
            try { if (this.connection.sw != null) this.connection.sw.WriteLine(query + ";\r\n"); } catch (Exception) { }
          }
        }

        // May throw a lost-connection exception before any query is sent; the finally block still
        // profiles the call.
        Stamp_n_Ping();

        // The retry condition admits iRetryCnt 0 and 1, so mysql_real_query runs at most three
        // times: two failed attempts with successful pings, then a third failure throws the
        // wrong-query exception.
        int iRetryCnt = 0;
        while (true)
        {
          t1 = DateTime.Now.Ticks;
          if (CPrototypes.mysql_real_query(this.connection.handle, this.query, (uint)this.query.Length) == 0) break;

          t2 = DateTime.Now.Ticks;
          string str = this.connection.GetMySqlError();
          if (this.connection.bSQL_Debug) Trace.WriteLine("Error: " + str, "SQL");
          // Retries happen only for client connection errors within the CR range, a lost server or
          // a server shutdown; any other error throws immediately.
          if ((this.connection.LastError >= (int)CR.CONNECTION_ERROR && this.connection.LastError <= (int)CR.UNKNOWN_HOST || this.connection.LastError == (int)CR.SERVER_LOST || this.connection.LastError == (int)ER.SERVER_SHUTDOWN) && iRetryCnt <= 1)
          {
            iRetryCnt++;
            int pingerror;
            int errno;
            uint newconnid;
            try
            {
              // A first failed ping is followed by a second one; only the second ping's errno
              // decides whether to reconnect or give up.
              pingerror = CPrototypes.mysql_ping(connection.handle);
              if (pingerror == 0) errno = 0;
              else
              {
                errno = CPrototypes.mysql_errno(connection.handle);
                Trace.WriteLine("Ping1 Error = " + pingerror + " / " + errno, "SQL");
              }
              if (errno != 0)
              {
                pingerror = CPrototypes.mysql_ping(connection.handle);
                if (pingerror == 0) errno = 0;
                else
                {
                  errno = CPrototypes.mysql_errno(connection.handle);
                  Trace.WriteLine("Ping2 Error = " + pingerror + " / " + errno, "SQL");
                }
              }
            }
            catch (NullReferenceException)
            {
              // A null handle inside the ping calls is treated as a failed ping so the connection
              // is closed below.
              errno = int.MinValue; // Irgendein ERROR.. nur nicht 0
            }
            if (errno == 0)
            {
              newconnid = CPrototypes.mysql_thread_id(connection.handle);
              Trace.WriteLine("New ConnectionID=" + newconnid, "SQL");
              // A successful ping may have reconnected, so the new server thread id is recorded
              // before the query is sent again.
              connection.ReconnectionID = Convert.ToInt32(newconnid);
            }
            else
            {
              // Closing before throwing marks the connection unusable for later commands.
              connection.Close();
              throw new FenvitoException(ErrMsg.NOT_CONNECTED + str, connection.LastError, DB_EXCEPTIONS.LostConnectionException);
            }
          }
          else
          {
            throw new FenvitoException(ErrMsg.WRONG_QUERY + str, connection.LastError, DB_EXCEPTIONS.UnknownException);
          }
        }
        // Reached only after mysql_real_query returned 0; t2 marks the end of the query phase for
        // Profiler.
        t2 = DateTime.Now.Ticks;

        void* h = CPrototypes.mysql_store_result(this.connection.handle);
        t3 = DateTime.Now.Ticks;
        if (h != null)
        {
          // A non-null handle passes the stored result and this command to the reader, which takes
          // over freeing it.
          return new MySQL_DataReader(h, this.connection, this);
        }

        // A null result with errno set means storing the result failed, not that the statement had
        // no result set.
        if (CPrototypes.mysql_errno(this.connection.handle) != 0)
        {
          string str = this.connection.GetMySqlError();
          if (this.connection.bSQL_Debug) Trace.WriteLine("Error: " + str, "SQL");
          throw new Exception(ErrMsg.ERROR + str);
        }

        uint fieldcnt = CPrototypes.mysql_field_count(this.connection.handle);
        if (this.connection.bSQL_Debug)
        {
          Trace.WriteLine("Field count: " + fieldcnt.ToString(), "SQL");
        }
        // Field count 0 means a statement without a result set, such as an INSERT, which this
        // method rejects after reading the counters.
        if (fieldcnt == 0)
        {
          // The warning count first, as the note at the top of the file demands.
          this.warning_count = CPrototypes.mysql_warning_count(this.connection.handle);
          uint affected_rows = CPrototypes.mysql_affected_rows(this.connection.handle);
          string str = " Die SQL-Anweisung lieferte keine Daten (Aff.Rows=" + affected_rows + ").";
          if (this.connection.bSQL_Debug) Trace.WriteLine("Error: " + str, "SQL");
          throw new Exception(ErrMsg.ERROR + str);
        }

        // A null result with a non-zero field count is an error case; errno is checked again and,
        // if clear, the no-data exception below reports the field count.
        if (CPrototypes.mysql_errno(this.connection.handle) != 0)
        {
          string str = this.connection.GetMySqlError();
          if (this.connection.bSQL_Debug) Trace.WriteLine("Error: " + str, "SQL");
          throw new Exception(ErrMsg.ERROR + str);
        }
        {
          string str = " Die SQL-Anweisung lieferte keine Daten (Fieldcount=" + fieldcnt + ").";
          if (this.connection.bSQL_Debug) Trace.WriteLine("Error: " + str, "SQL");
          throw new Exception(ErrMsg.ERROR + str);
        }
      }
      finally
      {
        // t1 to t3 remain 0 for phases not reached before an exception.
        Profiler(this.query, Prf, t0, t1, t2, t3);
      }
    }

    public int ExecuteNonQuery()
    {
      return _ExecuteNonQuery();
    }

    //* Profiling-Methoden *********************************************
    void Profiler(string Query, Stopwatch StopWatch, long ticks1, long ticks2, long ticks3, long ticks4)
    {
      bool loggerOffline = DatabaseLibrary.Misc.Log.LoggerOffline;
      // Nothing to do when the static file is absent and the library logger is offline.
      if (sw == null && loggerOffline) return;
      try
      {
        if (StopWatch != null) StopWatch.Stop();

        // Nur langsame Abfragen (mehr als 3 Sekunden) werden protokolliert.
        long ticks = (DateTime.Now.Ticks - ticks1);
        long ms = ticks / TimeSpan.TicksPerMillisecond;
        // Elapsed time counts from t0, including debug tracing and the ping, so a 3100 ms call is
        // logged and a 2900 ms one is not.
        if (ms > 3000)
        {
          const long tickdiff = TimeSpan.TicksPerMillisecond;
          // The three parts are milliseconds for pre-query work (t1−t0), the query call (t2−t1)
          // and storing the result (t3−t2).
          long ticks01 = (ticks2 - ticks1) / tickdiff;
          long ticks12 = (ticks3 - ticks2) / tickdiff;
          long ticks23 = (ticks4 - ticks3) / tickdiff;

          int n = query.Length;
          string qx = query;
          // Long statements keep the first and last 148 characters joined by " .. ", so any query
          // over 300 characters logs as exactly 300.
          if (n > 300) qx = qx.Substring(0, 148) + " .. " + qx.Substring(n - 148, 148);
          // Line breaks are removed so each slow query occupies one log line.
          qx = qx.Replace("\n", "").Replace('\r', ' ');

          string conn = string.Format("{0}@{1}:{2} [{3}] ", connection.Database, connection.Server, connection.Port, connection.ConnectionID);
          // Start time is now plus the connection offset minus the measured duration.
          DateTime start = DateTime.Now.Add(MySQL_Connection.ts).Subtract(new TimeSpan(ticks));
          string line = start.ToString(loggerOffline ? "HH:mm:ss.fff" : "yyyy-MM-ddTHH:mm:ss.fff")
                      + " {" + string.Format("{0},{1},{2},{3}", ms, ticks01, ticks12, ticks23) + "} "
                      + conn + qx;

          // Offline, the line goes to trace and the static file with a time-only stamp; otherwise
          // the library logger receives a full date-time stamp.
          if (loggerOffline)
          {
            Trace.WriteLine(line, "SQL_Prf");
            sw.WriteLine(line);
          }
          else
          {
            DatabaseLibrary.Misc.Log.Logger(line);
          }
        }
      }
      catch (System.Exception ex)
      {
        // After a failure writing to the static file, sw is nulled so later slow queries skip the
        // file for the whole process.
        if (loggerOffline)
        {
          try
          {
            sw.WriteLine(ex.Message);
            sw = null;
          }
          catch
          {
          }
          return;
        }
        DatabaseLibrary.Misc.Log.Logger(ex.Message);
      }
    }

    //* MySQL PING ************************************************************
    //* stamp_n_ping() --	re-establish the DB connection if needed and feasibel
    //* ===========================================================================
    

    //* Applikation muss warten, bis die DB-Verbindung wieder da ist */
    //*********************************************************************

    private unsafe void Stamp_n_Ping()
    {
      //* Controller for PING() at time-elapsed since last connect...
      //
      double tdiff = DateTime.Now.Subtract(this.timestamp).TotalSeconds;

      // Within 3600 seconds of the last stamp no ping is sent and only the stamp moves forward.
      if (tdiff > TIMEOUT_FOR_PING)
      {
        int pingerror;
        if (this.connection.bSQL_Debug) Trace.WriteLine("*** MySQL PING ***");

        int retry = 0;
        // Pings at most six times (retry 0 to 5) with a 200 ms sleep after each failure, so a dead
        // server delays the call about 1.2 seconds before the exception.
        do
        {
          pingerror = CPrototypes.mysql_ping(this.connection.handle);
          if (pingerror == 0) break;
          Thread.Sleep(200);
          retry++;
        } while (retry <= 5);
        // The stamp is left unchanged on failure, so the next call pings again.
        if (pingerror != 0)
          throw new FenvitoException(Misc.Sprachtools2.Translate("Die Datenbankverbindung wurde unterbrochen und konnte nicht wieder hergestellt werden.\r\n\r\nPING-Fehler (TDiff: {0} sec)", new object[] { tdiff.ToString("N") }), pingerror, DB_EXCEPTIONS.LostConnectionException);
      }

      //* Update last ConnectTime...
      this.timestamp = DateTime.Now;
    }

    //* Stamp_n_Ping() end //

    //*********************************************************************

    private int inTransactionDataChangeCmd_Counter = 0;
    /// <summary>
    /// Counts data-changing statements passed to ExecuteNonQuery since the last reset; reader
    /// executions never increase it.
    /// </summary>
    internal int Get_TDCC_Counter()
    {
      return inTransactionDataChangeCmd_Counter;
    }
    internal void Reset_TDCC_Counter()
    {
      inTransactionDataChangeCmd_Counter = 0;
    }

    private unsafe int _ExecuteNonQuery()
    {
      if (this.connection == null || this.connection.handle == null || this.connection.State != System.Data.ConnectionState.Open)
      {
        System.Diagnostics.Trace.WriteLine("Not connected.", "MySQL");
        throw new Exception(ErrMsg.NOT_CONNECTED);
      }

      int qLen = query.Length;
      // Only the first 10 characters are uppercased and then trimmed, so leading blanks use up
      // that window: "  update x" still yields "UPDATE X", while four blanks before UPDATE leave
      // no trailing space and the statement is not counted.
      string upper_query = query.Substring(0, qLen < 10 ? qLen : 10).ToUpper().TrimStart(trimChars); // so reicht's, sonst müssten wir TrimStart und ToUpper auf den gesamten String anwenden.

      // Each keyword must be followed by a space, so a tab or newline after the keyword does not
      // match.
      if (
           upper_query.StartsWith("INSERT ")
        || upper_query.StartsWith("DELETE ")
        || upper_query.StartsWith("REPLACE ")
        || upper_query.StartsWith("TRUNCATE ")
        || upper_query.StartsWith("UPDATE ")
        || upper_query.StartsWith("ALTER ")
        || upper_query.StartsWith("CREATE ")
        || upper_query.StartsWith("DROP ")
        || upper_query.StartsWith("RENAME ")
      )
      {
        // Incremented before execution, so a statement that fails still counts.
        inTransactionDataChangeCmd_Counter++;
      }

      Stopwatch Prf = null;

      long t0 = DateTime.Now.Ticks;
      long t1 = 0;
      long t2 = 0;
      long t3 = 0;


      try
      { 
        this.affected_rows = -1;
        if (connection.bSQL_Debug)
        {
          int a = qLen;
          // Same truncation as the reader path but with a 100-character threshold and blob window.
          if (a > 100)
          {
            bool bBlob = query.IndexOf("blob", 0, 100) != -1 || query.IndexOf("BLOB", 0, 100) != -1;
            if (bBlob) a = 100;
            else if (a > 10000) a = 10000;
            string qs = query.Substring(0, a);
            Trace.WriteLine(qs, "SQL");
            enqueue(qs);
            try
            {
              if (this.connection.sw != null)
              {
                this.connection.sw.Write(query.Substring(0, a));
                if (a < qLen) this.connection.sw.Write("...");
                this.connection.sw.WriteLine(";\r\n");
              }
            }
            catch (Exception) { }
          }
          else
          {
            Trace.WriteLine(query, "SQL");
            enqueue(query);
            try { if (this.connection.sw != null) this.connection.sw.WriteLine(query + ";\r\n"); } catch (Exception) { }
          }
        }

        Stamp_n_Ping();

        t1 = DateTime.Now.Ticks;

        // Unlike the reader path there is no reconnect retry; any query error throws at once, and
        // the catch below may close the connection.
        if (CPrototypes.mysql_real_query(this.connection.handle, this.query, (uint)this.query.Length) != 0)
        {
          t2 = DateTime.Now.Ticks;
          string str = connection.GetMySqlError();
          if (connection.bSQL_Debug) Trace.WriteLine("Error: " + str, "SQL");
          throw new FenvitoException(ErrMsg.WRONG_QUERY + str, CPrototypes.mysql_errno(connection.handle), DB_EXCEPTIONS.UnknownException);
        }
        t2 = DateTime.Now.Ticks;

        void* h = CPrototypes.mysql_store_result(connection.handle);
        t3 = DateTime.Now.Ticks;
        // A non-null result means the statement returned rows; the result is freed here before
        // throwing, since no reader will own it.
        if (h != null)
        {
          CPrototypes.mysql_free_result(h);
          string str = connection.GetMySqlError();
          if (connection.bSQL_Debug) Trace.WriteLine("Error(Nonquery): " + str, "SQL");
          throw new Exception(ErrMsg.NONQUERY_ERROR + str);
        }


        if (CPrototypes.mysql_errno(connection.handle) != 0)
        {
          string str = connection.GetMySqlError();
          if (connection.bSQL_Debug) Trace.WriteLine("Error: " + str, "SQL");
          throw new Exception(ErrMsg.ERROR + str);
        }

        // Read before field count and affected rows, as the note at the top requires for the
        // affected-rows branch.
        this.warning_count = CPrototypes.mysql_warning_count(this.connection.handle);
        if (warning_count > 0 && this.connection.bSQL_Debug)
        {
          Trace.WriteLine("Warning count: " + warning_count.ToString(), "SQL");
        }

        uint fieldcnt = CPrototypes.mysql_field_count(this.connection.handle);
        if (fieldcnt == 0)
        {
          // The native count is cast to int and becomes the method's return value.
          this.affected_rows = (int)CPrototypes.mysql_affected_rows(this.connection.handle);
          if (connection.bSQL_Debug && affected_rows != 0)
          {
            Trace.WriteLine("Affected rows: " + affected_rows.ToString(), "SQL");
          }
          return affected_rows;
        }

        if (this.connection.bSQL_Debug)
        {
          Trace.WriteLine("Field count: " + fieldcnt.ToString(), "SQL");
        }
      }
      catch (Exception ex)
      {
        // Connection-class errors close the connection before the exception is rethrown; other
        // errors leave it open.
        if (this.connection.LastError >= (int)CR.CONNECTION_ERROR && this.connection.LastError <= (int)CR.UNKNOWN_HOST || this.connection.LastError == (int)CR.SERVER_LOST || this.connection.LastError == (int)ER.SERVER_SHUTDOWN) this.connection.Close();
        throw ex;
      }
      finally
      {
        Profiler(this.query, Prf, t0, t1, t2, t3);
      }
      return 0;
    }



    /// <summary>
    /// Stores only when the queue is enabled; at 16 entries the oldest is removed first, keeping
    /// the last 16 statements.
    /// </summary>
    private void enqueue(string s)
    {
      if (!EnableCmdQueue) return;
      if (cmdQueue.Count == maxQueueSize)
        cmdQueue.Dequeue();
      cmdQueue.Enqueue(s);
    }

    internal List<string> queue2list()
    {
      // Returns a copy in queue order, oldest first, or null rather than an empty list when
      // nothing was queued.
      return cmdQueue.Count != 0 ? new List<string>(cmdQueue.ToArray()) : null;
    }

    // IDbCommand

    #region IDbCommand Member

    public void Cancel()
    {
      // Only sets the flag; no native call is made here.
      lock (this) { this.bTryToCancel = true; }
    }

    public IDbDataParameter CreateParameter()
    {
      throw new Exception(ErrMsg.OP_NOT_SUPPORTED);
    }

    public IDataReader ExecuteReader()
    {
      return _ExecuteReader();
    }

    public IDataReader ExecuteReader(CommandBehavior behavior)
    {
      // The behaviour argument is ignored.
      return this.ExecuteReader();
    }

    public object ExecuteScalar()
    {
      // The reader frees its native result when disposed; an empty result gives null.
      IDataReader reader = _ExecuteReader();
      if (reader != null)
      {
        using (reader)
          return reader.Read() ? reader.GetValue(0) : null;
      }
      return null;
    }

    public void Prepare()
    {
    }

    public string CommandText
    {
      get
      {
        return this.query;
      }
      set
      {
        this.query = value;
      }
    }

    public int CommandTimeout
    {
      get
      {
        // Fixed at 30 and the setter discards values, so no timeout is applied by this command.
        return 30;
      }
      set
      {
      }
    }

    public CommandType CommandType
    {
      get
      {
        // Always text; stored procedures or table direct are not supported by the setter.
        return CommandType.Text;
      }
      set
      {
      }
    }

    public System.Data.IDbConnection Connection
    {
      get
      {
        return this.connection;
      }
      set
      {
        // A connection of any other type becomes null through the cast, and the next execution
        // then fails the not-connected check.
        this.connection = value as MySQL_Connection;
      }
    }

    public IDataParameterCollection Parameters
    {
      get
      {
        // Parameters are not supported; values must be embedded in the command text.
        throw new Exception(ErrMsg.OP_NOT_SUPPORTED);
      }
    }

    public IDbTransaction Transaction
    {
      get
      {
        // Transactions are not tracked per command; setting one has no effect.
        return null;
      }
      set
      {
      }
    }

    public UpdateRowSource UpdatedRowSource
    {
      get
      {
        throw new Exception(ErrMsg.OP_NOT_SUPPORTED);
      }
      set
      {
        throw new Exception(ErrMsg.OP_NOT_SUPPORTED);
      }
    }

    #endregion

    // End IDbCommand
  }
}  // namespace
