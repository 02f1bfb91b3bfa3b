using System;
using System.Data;
using System.Data.Odbc;
using System.Runtime.InteropServices;
using DatabaseLibrary.Dal;
using System.Diagnostics;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Reflection;
using System.Text;

using Microsoft.Win32;

namespace DatabaseLibrary
{
    /// <summary>
    /// Acts as both the connection and the transaction object: BeginTransaction returns this
    /// instance, so Commit and Rollback on the returned value work on the nesting counters kept
    /// here.
    /// </summary>
    public sealed class DB_Connection : IDbConnection, IDbTransactionEx, IDbTransaction, IDisposable
    {
        #region fields

        /// <summary>
        /// Public key blob named by the LinkDemand attributes on the constructors, so only callers
        /// whose assembly carries the matching strong name can link to them.
        /// </summary>
        const string pubKey = "002400000480000094000000060200000024000" +
            "052534131000400000100010039f085d4def2cc0a1de0f49313d382ab942" +
            "556f20737943624891965eeaafc4093b27e3ebbf8bc1c68d00531b1335ee7" +
            "b7428b4c06879a6e78f7ed1876f3af931582eaffcd25832bbf1d54b7077d8" +
            "acb214e2ffafe88091438e90750c8a9ae8c23adbbbb76c7c7fe70efc1a56c" +
            "05b0d8119b34de7969bc370f4db5a0b0a137b4";
		
        /// <summary>
        /// Inner connection that every member delegates to and also the lock object, so all calls
        /// on one instance run one at a time. It is assigned only in CreateInstance, and the
        /// methods that lock on it fail while it is still null.
        /// </summary>
        internal IDB_Connection Real_DB_Connection;
		// rel. 4.0 / Methoden und Datenelemente für Transaktionskontrolle
        System.Data.IsolationLevel isoLevel = System.Data.IsolationLevel.Unspecified;
        /// <summary>
        /// Real transaction of the inner connection, held only while the outermost MySQL or
        /// PostgreSQL transaction is open. While it is null, Commit and Rollback send plain COMMIT
        /// or ROLLBACK and TransactionLevel reads 0.
        /// </summary>
        private System.Data.IDbTransaction	transaction	= null;
        /// <summary>
        /// Format used for the transaction start times written to the trace output.
        /// </summary>
        static string longTimeFormat = "HH:mm:ss:fff";

		/// <summary>
		/// Empty until the third constructor or GetIFace sets it. getDB_Type and getIFace read it.
		/// </summary>
		string	iface = "";
		string	server = "";
		uint	port;
        /// <summary>
        /// Database, server, port and credentials from the last Connect, kept so that Reconnect can
        /// reopen with the same values.
        /// </summary>
        string  database = "";
		string	username = "";
		string	password = "";
		/// <summary>
		/// True once Connect left the inner connection open. Reconnect retries only when it is
		/// true.
		/// </summary>
		bool	valid;
		int		maxPacketSize;

		/// <summary>
		/// One-shot flag, cleared by most query methods in their finally block.
		/// enableExceptionsPermanent keeps its value until it is set again.
		/// </summary>
		bool enableExceptions;
		bool enableExceptionsPermanent;
        /// <summary>
        /// True makes GetDateTime ask the server for the time. False makes it return the local
        /// clock.
        /// </summary>
        bool serverZeitVerwenden = true;

		#endregion fields

		/// <summary>
		/// Shared by every instance. DatabaseError uses it to build the dialog for fatal errors and
		/// falls back to a plain message box while it is null.
		/// </summary>
		public static I_ErrorDialogHelper ErrorDialogHelper = null;
		/// <summary>
		/// Konstruktor übernimmt Parameter die aus der Registry gelesen werden
		/// </summary>
        [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand,PublicKey=pubKey)]
		public DB_Connection( bool visible, int i )
		{
            // Lese Registry Parameter
            RegistryKey key;
            String db;
            String server;
			uint port;
            string password = "";
            string login;
            string reg_path;			


            try
            {
                // The registry path comes from a named per-thread data slot. When nothing is
                // stored there GetData returns null, ToString throws, and the catch falls back to
                // the built-in path.
                reg_path = Thread.GetData(Thread.GetNamedDataSlot( "FENVITO Avenue RegPath" )).ToString();
            }
            catch
            {
                reg_path = @"Software\Valnefen\Fenvito";
            }

            // CreateSubKey opens the key writable, creating it if needed, so the SetValue calls
            // below work.
            key = Registry.CurrentUser.CreateSubKey(reg_path);
            if (key == null)
            {
                throw new ArgumentNullException();
            }

			server = key.GetValue("Server", "").ToString();
			login = key.GetValue("User","").ToString();
			// The database name is fixed here instead of being read from the registry; the dialog
			// may still change it.
			db = "mandanten";
			// Converted, not cast: a boxed int (DWORD or the default) does not unbox to uint.
			port = Convert.ToUInt32(key.GetValue("Port",0));
			// With visible set, the dialog is prefilled from the registry with an empty password,
			// and only changed fields are written back. If the dialog is not confirmed with OK,
			// neither CreateInstance nor Connect runs, so Real_DB_Connection stays null.
			if ( visible == true )
            {
				using(ConnectionDialog cd = new ConnectionDialog( server, login, password, db ))
				{
					if ( cd.ShowDialog() == DialogResult.OK )
					{
						//Registry schreiben
                        if (cd.Server != server)
							key.SetValue("Server", cd.Server);

                        if (cd.Login != login)
							key.SetValue("User", cd.Login);

                        if (cd.Database != db)
							key.SetValue("database", cd.Database);

						// CreateInstance has to come before Connect, because Connect locks on the
						// inner connection that CreateInstance creates.
						CreateInstance( GetIFace() );
						Connect(cd.Database, cd.Server, cd.Port, cd.Login, cd.Password );
					}
				}
			}
			else
			{
					// Without the dialog, the registry values and the empty password go straight
					// to Connect.
					CreateInstance( GetIFace() );
					Connect(db,server,port,login,password);
			}
			// Schließen des Schlüssels
			key.Close();
		}

		/// <summary>
		/// Konstruktor übernimmt Parameter die hier explitit angegeben werden
		/// </summary>
		/// <param name="server">Namen des anzusprechenden Servers</param>
		/// <param name="port">Portnummer des Servers</param>
		/// <param name="user">Benutzername für die Verbindung mit dem Server</param>
		/// <param name="pw">Zugehöriges Password</param>
        [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey = pubKey)]
        public DB_Connection(string db, string server, uint port, string user, string pw)
        {
            // GetIFace reads the interface name from the registry and caches it in iface, which
            // getDB_Type uses from then on.
            CreateInstance(GetIFace());
            Connect(db, server, port, user, pw);
        }

        [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey = pubKey)]
        public DB_Connection(string iface, string db, string server, uint port, string user, string pw)
        {
            // Storing the given name keeps getDB_Type and getIFace from falling back to the
            // registry value.
            this.iface = iface;
            CreateInstance(iface);
            Connect(db, server, port, user, pw);
        }
        /// <summary>
        /// Chooses the inner connection class and its default isolation level from the interface
        /// name, ignoring case. For example, "mysql_odbc" becomes MYSQL_ODBC and gives an ODBC
        /// connection with RepeatableRead. Any other name, including the "unknown" default of
        /// GetIFace, throws ArgumentException.
        /// </summary>
        void CreateInstance( string iface )
        {
            switch (iface.ToUpper())
            {
                case "MYSQL_DIRECT":
                    Real_DB_Connection = new DatabaseLibrary.MySQL.MySQL_Connection();
                    isoLevel = System.Data.IsolationLevel.RepeatableRead;
                    break;
                case "MYSQL_ODBC":
                    Real_DB_Connection = new DatabaseLibrary.ODBC.DB_ODBCConnection();
                    isoLevel = System.Data.IsolationLevel.RepeatableRead;
                    break;
                case "POSTGRESQL":
                    Real_DB_Connection = new DatabaseLibrary.PostgreSQL.DB_PostgreSQLConnection();
                    isoLevel = System.Data.IsolationLevel.ReadCommitted;
                    break;
                default:
                    throw new ArgumentException(Misc.Sprachtools2.Translate("Das Interface [{0}] wird (noch) nicht unterstützt.",iface));
            }
        }

		#region IDisposable Member
		/// <summary>
		/// Disposes the inner connection under its lock and leaves the transaction counters and
		/// stacks untouched.
		/// </summary>
		public void Dispose()
		{
			lock(Real_DB_Connection)
			{
			Real_DB_Connection.Dispose();
			}
		}

		#endregion

		#region Fehler

		/// <summary>
		/// Methode zum Einschalten der Ausnahmebehandlung.
		/// Diese wird nach ausführung einer Methode der Klasse Suchen automatisch wieder abgeschaltet.
		/// </summary>
		public void EnableExceptions()
		{
			// Arms the flag for the next query method only: that method's finally block sets it
			// back to false, so it has to be called again before every guarded call.
			this.enableExceptions = true;
		}

		/// <summary>
		/// Methode zum Einschalten oder Abschalten der Ausnahmebehandlung.
		/// Im gegensatz zur Methode <code>EnableExceptions</code> wird mit
		/// diese Methode die Ausnahmebehandlung dauerhaft ein-, oder ausgeschaltet.
		/// </summary>
		public bool EnableExceptionsPermanent
		{
			get { return this.enableExceptionsPermanent; }
			set { this.enableExceptionsPermanent = value; }
		}

		/// <summary>
		/// Liefert den Wert von EnableExceptions.
		/// Wird benutzt wenn der Aufrufer die Category vergleichen muß
		/// um bestimmte Fehler zu unterdrücken
		/// </summary>
		public bool ExceptionsEnabled
		{
			get { return this.enableExceptions; }
			set { this.enableExceptions = value; }
		}

		/// <summary>
		/// Behandelt das Auftreten von SQL-Fehlern (OdbcException)
		/// </summary>
		/// <param name="e">Der ausgelöste Fehler</param>
		private void DatabaseError(System.Exception e, string sqlstatement)
		{
			/* Nach der Umstellung auf den Pooling-Treiber gibt es in seltenen Situationen
			 * ThreadAborted / THreadInterrupted Exceptions im SQL Aufruf.
			 * Diese haben nichts mit einem Datenbankproblem zu tun, sondern stammen von
			 * Thread.Abort- beziehungsweise Interrupt-Aufrufen im aufrufenden Thread.
			 * Deswegen werden diese Ausnahmen hier nicht behandelt, sondern ungeprüft weitergegeben.
			 */
			if (e is ThreadAbortException || e is ThreadInterruptedException || e is ThreadStateException || e is SynchronizationLockException)
			{
				// Thread control exceptions come from the calling thread and are passed on without
				// mapping.
				throw e;
			}

			// A native code of 0, because there was no ODBC error record or the exception is of
			// another type, leaves the category at UnknownException.
			int nativeError = 0;
			var exception = DB_EXCEPTIONS.UnknownException;

			if (e is OdbcException)
			{
				var odbcex = (OdbcException) e;

				if (odbcex.Errors.Count > 0)
				{
					nativeError = odbcex.Errors[0].NativeError;
				}
			}
			else if (e is FenvitoException)
			{
				nativeError = ((FenvitoException) e).nativeError;
			}
			// Spezifische Fehlerbehandlung für native Fehler von MySQL, MSSQL und Oracle
			if (nativeError != 0)
			{
				// Only MySQL codes are mapped. The MSSQL and Oracle converters always return
				// UnknownException, so on those engines every error goes to the default branch.
				switch (this.getDB_Type)
				{
					case DB_TYPE.MySQL:
						exception = this.Convert_MySQLError(nativeError);
						break;
					case DB_TYPE.MSSQL:
						exception = this.Convert_MSSQLError(nativeError);
						break;
					case DB_TYPE.Oracle:
						exception = this.Convert_OracleError(nativeError);
						break;
					default:
						break;
				}
			}

			// Fehlerbehandlung für bekannte Fehler, welche auf alle Datenbank anzuwenden sind
			switch (exception)
			{
				case DB_EXCEPTIONS.AccessDeniedException:
					throw new FenvitoException(Misc.Sprachtools2.Translate("Zugriff verweigert"), nativeError, exception);

				case DB_EXCEPTIONS.GrantException:
					throw new FenvitoException(Misc.Sprachtools2.Translate("Berechtigung existiert nicht"), nativeError, exception);

				case DB_EXCEPTIONS.ConstraintException:
					throw new Base.FenvitoConstraintException(e.Message);

				case DB_EXCEPTIONS.DuplicateEntryException:
					throw new Base.FenvitoDuplicateEntryException(e.Message);

				case DB_EXCEPTIONS.DeadlockException:
					throw new Base.FenvitoDeadLockException(e.Message);

				case DB_EXCEPTIONS.TableNotLockedException:
					throw new Base.FenvitoTableNotLockedException(e.Message);

				case DB_EXCEPTIONS.TimeoutException:
					string totmsg = "Eine der zum Speichern benötigten Datenbanktabellen ist z.Z. durch einen anderen Nutzer gesperrt.\r" +
					          "Bitte versuchen sie, ihre Daten erneut zu speichern.\r\r" +
					          "( " + e.Message + " )";

					throw new Base.FenvitoTimeoutException(totmsg);

				// For a lost or refused connection the inner connection is closed and Reconnect is
				// tried, but an exception is thrown either way. Its message only says whether the
				// reconnect worked, so the caller must repeat the failed statement itself.
				case DB_EXCEPTIONS.CantConnectException:
				case DB_EXCEPTIONS.LostConnectionException:

					this.Close();

					string conmsg = "Die Verbindung zum Datenbankserver wurde während der Ausführung einer Anfrage verloren";

					int id = this.ConnectionID;
					if (this.Reconnect())
					{
						conmsg += ",\rkonnte aber erfolgreich wieder hergestellt werden.";
				}
					else
					{
						conmsg +=".\rDie Wiederherstellung der Verbindung ist fehlgeschlagen.";
					}

					throw new FenvitoException(conmsg, nativeError, exception);

				case DB_EXCEPTIONS.ServerShutDown:

					throw new FenvitoException(Misc.Sprachtools2.Translate("Server wird heruntergefahren."));

				default:

					// Wenn der Fehler nicht zur Bedienerinteraktion führen soll,
					// dann gebe den Fehler mittels Exception zurück.
					if (this.enableExceptions || this.enableExceptionsPermanent)
					{
						throw e;
					}
					else if (exception != DB_EXCEPTIONS.UnknownException)
					{
						throw e;
					}

					System.Windows.Forms.Form err_form;

					if (ErrorDialogHelper != null)
					{
						err_form = ErrorDialogHelper.CreateErrorDialog(e, sqlstatement);
						err_form.ShowDialog();
					}
					else
					{
						MessageBox.Show("Es ist ein schwerer Datenbankfehler aufgetreten, die Applikation wird deshalb beendet.\r\r" + e.GetType().ToString() + "\r" + e.Message, "FENVITO Avenue", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}

					Environment.Exit(-1);
					break;
			}
		}

		/// <summary>
		/// Spezialisiert den aufgetretenen Datenbankfehler in einen von der Applikation definierten Fehler
		/// </summary>
		/// <param name="err_no"></param>
		/// <returns></returns>
		public DB_EXCEPTIONS Convert_MySQLError(int err_no)
		{
			switch (err_no)
			{
				case 1044: // Access denied for user ... to database.
				case 1045: // Access denied for user ... (using password:...)
				case (int)MySQL.ER.TABLEACCESS_DENIED_ERROR: // command access denied to user for table
				case 1143: // command access denied to user for column
				case 1227: // Access denied; you need the...
					return DB_EXCEPTIONS.AccessDeniedException;

				case (int)MySQL.ER.SERVER_SHUTDOWN: // Server shutdown in progress
					return DB_EXCEPTIONS.ServerShutDown;

				case 1062: // Duplicate entry for key
					return DB_EXCEPTIONS.DuplicateEntryException;

				case 1100: // Table not locked
					return DB_EXCEPTIONS.TableNotLockedException;

				case 1141: // No Grant defined
					return DB_EXCEPTIONS.GrantException;

				case 1205: // Lock wait timeout exceeded
					return DB_EXCEPTIONS.TimeoutException;

				case 1213: // Deadlock found when trying to get lock...
					return DB_EXCEPTIONS.DeadlockException;

				case 1216: // Cannot add or update a child row: a foreign key constraint fails
				case 1217:
				case 1451:
				case 1452: // constraint fails
					return DB_EXCEPTIONS.ConstraintException;

				case (int)MySQL.CR.CONN_HOST_ERROR:
					return DB_EXCEPTIONS.CantConnectException;

				case (int)MySQL.CR.SERVER_LOST: // Lost connection to MySQL server during query
					return DB_EXCEPTIONS.LostConnectionException;

				default:
					return DB_EXCEPTIONS.UnknownException;
			}
		}

		/// <summary>
		/// Returns UnknownException for every code, so on MSSQL no error reaches a specific
		/// category.
		/// </summary>
		public DB_EXCEPTIONS Convert_MSSQLError(int err_no)
		{
			return DB_EXCEPTIONS.UnknownException;
		}

		/// <summary>
		/// Returns UnknownException for every code, just like the MSSQL converter.
		/// </summary>
		public DB_EXCEPTIONS Convert_OracleError(int err_no)
		{
			return DB_EXCEPTIONS.UnknownException;
		}

		#endregion Fehler

		#region IDB_Connection Member

		// Metadaten
		public string ServerInfo
		{
			// The metadata properties read the inner connection directly, without taking the lock.
			get { return this.Real_DB_Connection.ServerInfo; }
		}

		public string ClientInfo
		{
			get { return this.Real_DB_Connection.ClientInfo; }
		}

		public long ServerVers
		{
			get { return this.Real_DB_Connection.ServerVers; }
		}

		public long ClientVers
		{
			get { return this.Real_DB_Connection.ClientVers; }
		}

		public SERVER_TYPE ServerType
		{
			get { return this.Real_DB_Connection.ServerType; }
		}

		public System.Text.Encoding Encoding
		{
			get { return this.Real_DB_Connection.Encoding; }
		}

		// DB-spez. Funktionen
		public Functions Functions
		{
			get { return this.Real_DB_Connection.Functions; }
		}

        /// <summary>
        /// Opens the inner connection and stores its arguments for Reconnect. On MySQL it then
        /// reads max_allowed_packet, with exceptions enabled so that a failed query throws into the
        /// empty catch instead of ending the process. The lock is reentrant, so getResultReaderEx
        /// can take it again inside this block. An exception from the inner Connect itself is not
        /// caught and leaves the constructor.
        /// </summary>
        private void Connect(string database, string server, uint port, string login, string password)
		{
			lock(Real_DB_Connection)
			{
			this.Real_DB_Connection.Connect(database, server, port, login, password);
            this.database = database;
			this.server = server;
			this.port = port;
			this.username = login;
			this.password = password;
			valid = (Real_DB_Connection.State == ConnectionState.Open);

			try
			{
				this.maxPacketSize = 0;
				if (valid && this.getDB_Type == DB_TYPE.MySQL)
				{
					this.enableExceptions = true;
					using (DataReaderEx ddr = this.getResultReaderEx("SHOW VARIABLES LIKE 'max_allowed_packet'"))
					{
						if (ddr.Read())
						{
							this.MaxPacketSize = ddr.GetInt32("Value");
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				// A packet size of 0 means the query failed or did not run. The fallback 4193280
				// is 4 × 1024 × 1024 − 1024, and like the value read it goes through the setter to
				// the MySQL connection.
				if (this.maxPacketSize == 0)
				{
					this.MaxPacketSize = 4193280; //4 MB - 1 KB
				}
			}
			}
		}

		/// <summary>
		/// Reopens only when an earlier Connect succeeded and the inner connection is no longer
		/// open. An open connection returns true unchanged, and a connection that was never valid
		/// returns false.
		/// </summary>
		public bool Reconnect()
		{
			lock(Real_DB_Connection)
			{
			if (valid && Real_DB_Connection.State != ConnectionState.Open)
			{
				int orgid = this.ConnectionID;
                Real_DB_Connection.Connect(database, server, port, username, password);
				valid = (Real_DB_Connection.State == ConnectionState.Open);

				// After a MySQL reconnect the new server id is stored as ReconnectionID and
				// ConnectionID is set back to the original, so ConnectionID keeps reporting the
				// first id.
				DatabaseLibrary.MySQL.MySQL_Connection m = Real_DB_Connection as DatabaseLibrary.MySQL.MySQL_Connection;
				if (valid && m != null)
				{
					m.ReconnectionID = this.ConnectionID;
					m.ConnectionID = orgid;
				}
			}

			return valid;
		}
		}

		public int ConnectionID
		{
			get { return this.Real_DB_Connection.ConnectionID; }
		}

		public void Close()
		{
            try
            {
			lock(Real_DB_Connection)
			{
				this.Real_DB_Connection.Close();	
			}
            }
            catch (System.Exception e)
            {
                // A failure while closing goes through the normal error mapping, with
                // "CloseConnection" passed as the statement text.
                DatabaseError(e, "CloseConnection");
            }
        }

        /// <summary>
        /// A non-zero result from the inner KillConnection throws directly, without going through
        /// DatabaseError.
        /// </summary>
        public void KillConnection(int id)
        {
			lock(Real_DB_Connection)
			{
				int rc = this.Real_DB_Connection.KillConnection(id);
				if (rc != 0)
				{
					throw new Base.FenvitoIllegalOperationException("KillConnection (ID:" + id.ToString() + ") Error=" + rc.ToString());
				}
			}
        }


        /// <summary>
        /// Returns an open reader that the caller must dispose. The lock covers only creating the
        /// reader, not reading from it.
        /// </summary>
        public System.Data.IDataReader getResultReader(string selectanw, params Parameter[] parms)
        {
            System.Data.IDataReader ddr = null;
            try
            {
                lock (Real_DB_Connection)
                {
                    ddr = Real_DB_Connection.getResultReader(selectanw, parms);
                }
            }
            catch (System.Exception e)
            {
                DatabaseError(e, selectanw);
            }
            finally
            {
                this.enableExceptions = false;
            }
            return ddr;
        }

		/// <summary>
		/// Calls the other overload with bCache set to true.
		/// </summary>
		public DataReaderEx getResultReaderEx( string selectanw, params Parameter[] parms )
		{
			return getResultReaderEx( selectanw, true, parms );
		}

        /// <summary>
        /// Wraps the inner reader in DataReaderEx and passes bCache on to it unchanged.
        /// </summary>
        public DataReaderEx getResultReaderEx( string selectanw, bool bCache, params Parameter[] parms )
		{
			DataReaderEx ddr;
			try
			{
				lock (Real_DB_Connection)
				{
                    ddr = new DataReaderEx(Real_DB_Connection.getResultReader(selectanw, parms), bCache);
				}
			}
			catch (System.Exception e)
			{
				DatabaseError(e, selectanw);
				ddr = null;
			}
			finally
			{
				this.enableExceptions = false;
			}
			return ddr;
		}

		/// <summary>
		/// The same pattern as the other single-result methods: delegate under the lock, let
		/// DatabaseError throw or end the process on failure, and always clear the one-shot flag.
		/// </summary>
		public System.Collections.IList getSingleRow( string selectanw, params Parameter[] parms )
		{
			IList arr;
			try
			{
				lock (Real_DB_Connection)
				{
					arr = Real_DB_Connection.getSingleRow(selectanw, parms);
				}
			}
			catch (System.Exception e)
			{
				DatabaseError(e, selectanw);
				arr = null;
			}
			finally
			{
				this.enableExceptions = false;
			}
			return arr;
		}

		public System.Collections.IList getSingleRow_Raw( string selectanw, params Parameter[] parms )
		{
			IList arr;
			try
			{
				lock (Real_DB_Connection)
				{
					arr = Real_DB_Connection.getSingleRow_Raw(selectanw, parms);
				}
			}
			catch (System.Exception e)
			{
				DatabaseError(e, selectanw);
				arr = null;
			}
			finally
			{
				this.enableExceptions = false;
			}
			return arr;
		}

		public System.Collections.IList getSingleColumn( string selectanw, params Parameter[] parms )
		{
			IList arr;
			try
			{
				lock (Real_DB_Connection)
				{
					arr = Real_DB_Connection.getSingleColumn(selectanw, parms);
				}
			}
			catch (System.Exception e)
			{
				DatabaseError(e, selectanw);
				arr = null;
			}
			finally
			{
				this.enableExceptions = false;
			}
			return arr;
		}

		public System.Collections.IList getSingleColumn_Raw( string selectanw, params Parameter[] parms )
		{
			IList arr;
			try
			{
				lock (Real_DB_Connection)
				{
					arr = Real_DB_Connection.getSingleColumn_Raw(selectanw, parms);
				}
			}
			catch (System.Exception e)
			{
				DatabaseError(e, selectanw);
				arr = null;
			}
			finally
			{
				this.enableExceptions = false;
			}
			return arr;
		}

	    public System.Collections.Generic.List<int> getSingleColumn_Int32(string selectanw, params Parameter[] parms)
		{
            System.Collections.Generic.List<int> arr;
			try
			{
				lock (Real_DB_Connection)
				{
					arr = Real_DB_Connection.getSingleColumn_Int32(selectanw, parms);
				}
			}
			catch (System.Exception e)
			{
				DatabaseError(e, selectanw);
				arr = null;
			}
			finally
			{
				this.enableExceptions = false;
			}
			return arr;
		}

        /// <summary>
        /// Returns the first row's only column as a string, or null when there is no row or the
        /// value is DBNull. A result with more than one column throws ArgumentException inside the
        /// try, and DatabaseError rethrows it only when exceptions are enabled; otherwise the
        /// process ends.
        /// </summary>
        public string gettext(string selectanw, params Parameter[] parms)
        {
            string res = null;

            try
            {
				lock (Real_DB_Connection)
				{
                System.Data.IDataReader ddr = Real_DB_Connection.getResultReader(selectanw, parms);
                if ( ddr != null )
                {
                    try
                    {
                        if ( ddr.FieldCount != 1 )
                        {
                            throw new ArgumentException( Misc.Sprachtools2.Translate("gettext darf nicht mehr als eine Spalte zurückliefern.") );
                        }
                        if ( ddr.Read() )
                        {
                            if ( ddr.IsDBNull(0) == false )
                                res = ddr[0].ToString();
                        }
                    }
                    finally
                    {
                        // The inner finally disposes the reader even when the column check throws,
                        // before DatabaseError runs.
                        ddr.Dispose();
                    }
                }
				}
            }
            catch (System.Exception e)
            {
                DatabaseError(e, selectanw);
            }
            finally
            {
                this.enableExceptions = false;
            }

            return res;
        }

        /// <summary>
        /// Returns the raw value of the first column of the first row. No row, no column and SQL
        /// NULL all give null, so callers cannot tell them apart.
        /// </summary>
        public object getScalar(string selectanw, params Parameter[] parms)
        {
            object obj = null;

            try
            {
				lock (Real_DB_Connection)
				{
                System.Data.IDataReader ddr = Real_DB_Connection.getResultReader(selectanw, parms);
                if ( ddr != null )
                {
                    try
                    {
                        if ( ddr.Read() )
                        {
                            if ( ddr.FieldCount > 0 && !ddr.IsDBNull(0) )
                                obj = ddr.GetValue(0);
                        }
                    }
                    finally
                    {
                        ddr.Dispose();
                    }
                }
				}
            }
            catch (System.Exception e)
            {
                DatabaseError(e, selectanw);
            }
            finally
            {
                this.enableExceptions = false;
            }

            return obj;
        }

		/// <summary>
		/// Ermittlungsmethode für die nächste freie ID
		/// </summary>
		/// <param name="table">Name der Tabelle in der gesucht werden soll</param>
		/// <param name="column">Name der ID Spalte in der Tabelle</param>
		/// <returns></returns>
		public int NextAvailableID(string table, string column)
		{
			return Convert.ToInt32( this.getSingleColumn_Raw("SELECT IFNULL(MAX(" + column + "),0)+1 FROM " + table.ToLower())[0] );
		}

		/// <summary>
		/// Ermittlungsmethode für die nächste freie ID
		/// </summary>
		/// <param name="table">Name der Tabelle in der gesucht werden soll</param>
		/// <param name="column">Name der ID Spalte in der Tabelle</param>
		/// <returns></returns>
		public int NextAvailableID(string table, string column, string where)
		{
			return Convert.ToInt32(this.getSingleColumn_Raw("SELECT IFNULL(MAX(" + column + "),0)+1 FROM " + table + " WHERE " + where)[0]);
		}

		/// <summary>
		/// Ermittelt beliebig viele Datensätze
		/// </summary>
		/// <param name="selectanw">SQL Select String</param>
		/// <returns>
		/// gibt System.Collections.IList zurück, also: der erste Eintrag enthält die erste Zeile,
		/// ein Eintrag der ersten Zeile enthält die Spaltenwerte der ersten Zeile, somit:
		///
		/// ((System.Collections.IList)result[0])[0] enthält den Wert der ersten Spalte der ersten Zeile</returns>
		public System.Collections.IList getmore(string selectanw, params Parameter[] parms)
		{
			System.Collections.ArrayList allRows = new System.Collections.ArrayList(100);

			try
			{
				lock (Real_DB_Connection)
				{
					System.Data.IDataReader ddr = Real_DB_Connection.getResultReader(selectanw, parms);
					try
					{
						while (ddr.Read())
						{
							if (ddr.FieldCount > 0)
							{
								System.Collections.ArrayList fieldValues = new System.Collections.ArrayList(ddr.FieldCount);

								for (int i = 0; i < ddr.FieldCount; i++)
								{
									fieldValues.Add(ddr.IsDBNull(i) ? null : ddr[i]);
								}

								allRows.Add(fieldValues);
							}
						}
					}
					finally
					{
						if (ddr != null)
							ddr.Dispose();
					}

					// The initial capacity of 100 is trimmed only when fewer rows came back.
					if (allRows.Count < 100)
						allRows.TrimToSize();
				}
			}
			catch (System.Exception e)
			{
				DatabaseError(e, selectanw);
				allRows = null;
			}

			return allRows;
		}

		/// <summary>
		/// Returns the count from the inner connection. When a statement fails, two statement forms
		/// are retried once in a rewritten form; if the retry works, its count is returned and the
		/// first error is dropped. Otherwise the error goes to DatabaseError together with the
		/// recorded command text.
		/// </summary>
		public int nonquery(string query, params Parameter[] parms)
		{
			int rc;

			try
			{
				lock (Real_DB_Connection)
				{
					rc = Real_DB_Connection.nonquery(query, parms);
				}
			}
			catch (System.Exception e)
			{
				// The inner connection's last command text decides whether one of the rewrites
				// applies. A null text counts as empty and matches neither.
				string cmd = Real_DB_Connection.GetCommandString ?? "";
				string clc = cmd.ToLower();
				bool callerExceptions = this.enableExceptions;

				// Lowercases the whole query and turns "truncate table t" or "truncate t" into
				// "DELETE FROM t". The retry runs with exceptions enabled, so its failure lands in
				// the empty catch and processing continues with the first error.
				if (clc.StartsWith("truncate "))
				{
					this.EnableExceptions();

					try
					{
						return this.nonquery(query.ToLower().Replace("truncate table", "truncate").Replace("truncate", "DELETE FROM"), parms);
					}
					catch (System.Exception)
					{
					}
				}
				else if (clc.StartsWith("show innodb status"))
				{
					// Retries the status command in the form "SHOW ENGINE INNODB STATUS", with the
					// same exceptions-enabled pattern.
					this.EnableExceptions();
					try
					{
						return this.nonquery(query.ToLower().Replace("show innodb status", "SHOW ENGINE INNODB STATUS"), parms);
					}
					catch (System.Exception)
					{
					}
				}

				cmd = "DbCmd: " + cmd;
				cmd += "\r\nQuery: " + query;
				// The failed retry has reset the flag; the caller's choice counts.
				this.enableExceptions = callerExceptions;
				DatabaseError(e, cmd);
				// DatabaseError does not return normally. The rethrow also lets the compiler see
				// that rc is assigned on every path that reaches the return.
				throw;
			}
			finally
			{
				this.enableExceptions = false;
			}
			return rc;
		}

		/// <summary>
		/// A null or empty condition produces a DELETE without WHERE, which removes every row of
		/// the table.
		/// </summary>
		public int DeleteMultipleRows(string table, string cond)
		{
			string str = "DELETE FROM " + table.ToLower();
			if (!string.IsNullOrEmpty(cond))
			{	
				str += " WHERE " + cond;
			}
			return nonquery(str);
		}

		/// <summary>
		/// The row count is checked only after the DELETE has run, so extra rows are already gone
		/// when the exception is thrown, unless a surrounding transaction is rolled back.
		/// </summary>
		public void DeleteRow(string table, string cond)
		{
            int rc = this.nonquery("DELETE FROM " + table.ToLower() + " WHERE " + cond);
			if (rc > 1)
			{
				throw new Exception(Misc.Sprachtools2.Translate("DeleteRow darf nur eine Zeile löschen."));
			}
		}

		/// <summary>
		/// Adds only the backticks that are missing: "id" becomes "`id`", "`id`" stays unchanged,
		/// and null becomes "``".
		/// </summary>
		private string Quote(string Str)
		{
			string S = Str == null ? "" : Str;
			string QS = S.StartsWith("`") ? S : '`' + S;
			return S.EndsWith("`") ? QS : QS + '`';			
		}

		/// <summary>
		/// Holds the lock across the insert and GetInsertID, so no other call on this instance can
		/// run between them. An id of 0 is treated as an error.
		/// </summary>
		public int InsertValues_ID(string Table, params Parameter[] Parms)
		{
			int insert_id = 0;
			lock (this.Real_DB_Connection)
			{
				this.InsertValues(Table, Parms);
				insert_id = this.Real_DB_Connection.GetInsertID(Table);
				if (insert_id == 0)
				{
					throw new System.Exception(Misc.Sprachtools2.Translate("Das Ergebnis von InsertValues_ID ist 0, vermutlich hat die Tabelle keinen Autoinkrementwert."));
				}
			}

			return insert_id;
		}

		/// <summary>
		/// Diese Methode fügt eine Zeile in <i>table</i> ein. Die einzufügenden Werte 
		/// werden als Parameter übergeben.
		/// </summary>
		/// <param name="table">Tabellenname</param>
		/// <exception cref="OdbcException"></exception>
		public void InsertValues(string table, params Parameter[] parms)
        {
			StringBuilder insertstr = new StringBuilder(1024).Append("INSERT INTO ").Append(table.ToLower()).Append(" (");
			StringBuilder valuestr =  new StringBuilder(1024).Append(" VALUES (");

			if (parms == null || parms.Length == 0)
			{
				insertstr.Append(')');
				valuestr.Append(')');
			}
			else
			{
				foreach (Parameter parameter in parms)
				{
					OdbcParameter p = parameter.odbcparm;

					insertstr.Append(this.Quote(p.ParameterName)).Append(',');
					valuestr.Append("?,");
				}

				// Each loop pass leaves a trailing comma, which is overwritten with the closing
				// parenthesis.
				insertstr[insertstr.Length - 1] = ')';
				valuestr[valuestr.Length - 1] = ')';
			}
            nonquery(insertstr.ToString() + valuestr.ToString(), parms);
        }

		/// <summary>
		/// Unlike InsertValues, the values are written into the SELECT as literals from
		/// DbTools.ValueToDBValue rather than as placeholders. For parameters a = 5 and b = DBNull
		/// with IsNullable false, the statement is "INSERT INTO t (`a`,`b`) SELECT &lt;literal for
		/// 5&gt;,`b` FROM s", so b is copied from the same-named column of the source table.
		/// </summary>
		public void InsertSelect(string ins_table, string sel_table, string where, params Parameter[] parms)
		{
			// Erfordernisse [ Insert INTO ] [ ins_table ] ( p1, p2, p3 .. pn ) Select p1, p2, p3 ...pn FROM [ sel_table ] [ WHERE ...]

			if (parms.GetLength(0) == 0)
			{
				throw new Exception(Misc.Sprachtools2.Translate("Es wird mindestens 1 Parameter benötigt."));
			}

			StringBuilder insstr = new StringBuilder(1024).Append("INSERT INTO ").Append(ins_table).Append(" (");
			StringBuilder selstr = new StringBuilder(1024).Append(" SELECT ");

			foreach (Parameter p in parms)
			{
				OdbcParameter odbcp = p.odbcparm;

				insstr.Append(this.Quote(odbcp.ParameterName)).Append(',');
				if (odbcp.Value == System.DBNull.Value)
				{
					selstr.Append(odbcp.IsNullable ? "NULL" : this.Quote(odbcp.ParameterName));
				}
				else
				{
					selstr.Append(DbTools.ValueToDBValue(odbcp.Value, odbcp.OdbcType));
				}
				selstr.Append(',');
            }

			insstr[insstr.Length - 1] = ')';
			// The trailing comma becomes a space so that "FROM" follows directly. ins_table keeps
			// its case, while sel_table is lowercased.
			selstr[selstr.Length - 1] = ' ';

			selstr.Append("FROM ").Append(sel_table.ToLower());
			if (where != null && where != "")
			{
				selstr.Append(" WHERE ").Append(where);
			}

			this.nonquery(insstr.Append(selstr).ToString());
		}

		/// <summary>
		/// Diese Methode fügt eine Zeile in <i>table</i> ein.
		/// </summary>
		/// <param name="InsTable">Tabellenname</param>
		/// <exception cref="OdbcException"></exception>
		public int InsertSelect_ID(string InsTable, string SelTable, string Where, params Parameter[] Parms)
		{
			// The same locking and zero-id check as InsertValues_ID, applied to the INSERT ...
			// SELECT.
			int insert_id = 0;
			lock (this.Real_DB_Connection)
			{
				this.InsertSelect(InsTable, SelTable, Where, Parms);
				insert_id = this.Real_DB_Connection.GetInsertID(InsTable);
				if (insert_id == 0)
				{
					throw new System.Exception(Misc.Sprachtools2.Translate("Das Ergebnis von InsertSelect_ID ist 0 vermutlich hat die Tabelle keinen Autoinkrementwert."));
				}
			}

			return insert_id;
		}


		/// <summary>
		/// For parameters a and b and the condition "id=3" it builds "UPDATE t SET `a`=?,\r\n`b`=?
		/// WHERE id=3". Null entries get no SET clause. A null or empty condition updates every
		/// row.
		/// </summary>
		public int UpdateValues(string table,string where,params Parameter[] parms)
		{
			int size = 0;

			if(parms != null)
			{
				size = parms.GetLength(0);
			}
			if(size == 0 )
			{
				throw new ArgumentException(Misc.Sprachtools2.Translate("Es wird mindestens 1 Parameter benötigt."));
			}

			StringBuilder str = new StringBuilder(1024).Append("UPDATE ").Append(table.ToLower()).Append(" SET ");

			int valuesSize = 0;
			for (int i=0; i < size; i++)
			{
				if(parms[i]!=null)
				{
					if(valuesSize > 0)
					{
						str.Append(",\r\n");
					}

					str.Append(this.Quote(parms[i].odbcparm.ParameterName)).Append("=?");
					valuesSize++;
				}
			}
			if(where != null && where != "")
			{
				str.Append(" WHERE ").Append(where);
			}

			return nonquery(str.ToString(), parms);
		}


		/// <summary>
		/// The FOR UPDATE row lock lasts only until the surrounding transaction ends; outside a
		/// transaction the read and the update are separate statements. A stored 10.50 with a
		/// difference of -2 writes and returns 8.50. A NULL value or a missing row gives null from
		/// getScalar, which Convert.ToDecimal treats as 0.
		/// </summary>
		public decimal Select_Update_mit_Differenzwert( string Field, string Table, string Where, decimal Differenzwert )
		{
			object RowValue = this.getScalar( string.Format( "SELECT {0} FROM {1} WHERE {2} FOR UPDATE", Field, Table, Where ) );
			decimal Value = Convert.ToDecimal( RowValue ) + Differenzwert;

			this.UpdateValues( Table, Where, new Parameter ( Field   , Value ) );

			return Value;
		}

		/// <summary>
		/// Diese Methode liest einen Blob aus der Datenbank und liefert ihn in Form einer Datenstruktur 
		/// zurueck.
		/// </summary>
		/// <param name="table">Tabellenname</param>
		/// <param name="picCol">Blob-Feldname</param>
		/// <param name="idCol">Primary-Key-Name</param>
		/// <param name="id">Primary-Key-Value</param>
		/// <exception cref="OdbcException"></exception>
		/// <returns></returns>
		public byte[] ReadBlob(string table, string picCol, string idCol, int id)
		{
            // Failures are reported with a descriptor of table, columns and id in place of SQL
            // text.
            byte[] data;
            try
            {
				lock (Real_DB_Connection)
				{
                    data = Real_DB_Connection.ReadBlob(table, picCol, idCol, id);
                }
            }
            catch (System.Exception e)
            {
                DatabaseError(e, "[ReadBlob: " + table + " " + picCol + " " + idCol + " " + id + "]");
                data = null;
            }
            return data;
		}

		public void WriteBlob(string table, string picCol, string idCol, int id, byte[] data)
		{
            try
            {
				lock (Real_DB_Connection)
				{
					Real_DB_Connection.WriteBlob(table, picCol, idCol, id, data);
				}
            }
            catch (System.Exception e)
            {
                // As in ReadBlob, the error text names the table, columns and id.
                DatabaseError(e, "[WriteBlob: " + table + " " + picCol + " " + idCol + " " + id + "]");
            }
		}

		#endregion

		#region Zeug fuer Galaxy-Client

		public void LockTables(string Tables)
		{
			LockTables(Tables, null);
		}
		/// <summary>
		/// Works only on MySQL and does nothing on other engines. Autocommit is switched off before
		/// the lock, and UnlockTables switches it back on after unlocking, so these two calls must
		/// be used as a pair.
		/// </summary>
		public void LockTables(string Tables, string Options)
		{
			if (getDB_Type == DB_TYPE.MySQL)
			{
				this.nonquery("SET AUTOCOMMIT=0");
				string op = Options == null ? "" : " " + Options;
				this.nonquery("LOCK TABLES " + Tables + op);
			}
		}

		public void UnlockTables()
		{
			if (getDB_Type == DB_TYPE.MySQL)
			{
				this.nonquery("UNLOCK TABLES");
				this.nonquery("SET AUTOCOMMIT=1");
			}
		}

		public int MaxPacketSize
		{
			get
			{
				return this.maxPacketSize;
			}
			// Also pushes the value to a MySQL inner connection, which keeps its own copy.
			set
			{
				maxPacketSize = value;
				if (Real_DB_Connection is DatabaseLibrary.MySQL.MySQL_Connection)
				{
					(Real_DB_Connection as DatabaseLibrary.MySQL.MySQL_Connection)._MaxPacketSize = value;
				}
			}
		}

		/// <summary>
		/// Returns -1 for every inner connection other than MySQL.
		/// </summary>
		public int Get_TDCC_Counter()
		{
			if (Real_DB_Connection is DatabaseLibrary.MySQL.MySQL_Connection)
			{
				return (Real_DB_Connection as DatabaseLibrary.MySQL.MySQL_Connection).Get_TDCC_Counter();
			}
			return -1;
		}

        /// <summary>
        /// Any exception from the inner property gives null instead.
        /// </summary>
        public string GetCommandString()
        {
		    try
			{
                return Real_DB_Connection.GetCommandString;
            }
            catch
            {
                return null;
            }
        }
        public List<string> GetCommandStrings()
        {
			try
			{
                return Real_DB_Connection.GetCommandStrings;
			}
			catch
			{
				return null;
			}
        }

        /// <summary>
        /// The three logging switches do nothing while there is no inner connection.
        /// </summary>
        public void EnableCmdQueue(bool On)
        {
            if (this.Real_DB_Connection != null)
                this.Real_DB_Connection.EnableCmdQueue(On);
        }

        public void EnableFileLogging(bool On)
        {
            if (this.Real_DB_Connection != null)
                this.Real_DB_Connection.EnableFileLogging(On);
        }

        public void WriteFileLogEntry(string Msg)
        {
            if (this.Real_DB_Connection != null)
                this.Real_DB_Connection.WriteFileLogEntry(Msg);
        }

		#endregion

		#region Transaktionsmanagement

		/// <summary>
		/// Only the outermost call opens a real transaction, and only on MySQL or PostgreSQL; MSSQL
		/// and Oracle only count. TransactionLevel is read before transaction is set, so it reads 0
		/// whenever no transaction object exists. Each call raises the level by one and pushes its
		/// start time, and every call must be matched by one Commit.
		/// </summary>
		public IDbTransaction BeginTransaction()
        {
			lock (Real_DB_Connection)
            {
                // Bugfix für MS SQL 2012, Transaktionslevel-Nachverfolgung in .Net und SQL stimmten nicht überein
                var t = DateTime.Now;
                Trace.WriteLine("BEGIN TransLevel:" + this.TransactionLevel + " / " + t.ToString(longTimeFormat));

                switch (getDB_Type)
                {
                    case DB_TYPE.MySQL:
                    case DB_TYPE.PostgreSQL:
                        if (TransactionLevel == 0)
                        {
                            transaction = Real_DB_Connection.BeginTransaction();
                        }
                        break;
                    case DB_TYPE.MSSQL:
                    case DB_TYPE.Oracle:
                        break;
                    default:
                        throw new Exception(Misc.Sprachtools2.Translate("Transaction z.Z. noch nicht definiert."));
                }

                TransactionLevel++;
                taStack.Push(t);

                return this;
            }
        }

		/// <summary>
		/// Like the overload without a level, but it also records the isolation level the new
		/// transaction actually has. On MSSQL it sends BEGIN TRANSACTION on every call.
		/// </summary>
		public IDbTransaction BeginTransaction(IsolationLevel Level)
        {
			lock (Real_DB_Connection)
            {
				// Bugfix für MS SQL 2012, Transaktionslevel-Nachverfolgung in .Net und SQL stimmten nicht überein
				var t = DateTime.Now;
				Trace.WriteLine("BEGIN TransLevel:" + this.TransactionLevel + " / " + t.ToString(longTimeFormat));

                switch (getDB_Type)
                {
                    case DB_TYPE.MySQL:
                    case DB_TYPE.PostgreSQL:
                        if (TransactionLevel == 0)
                        {
                            transaction = Real_DB_Connection.BeginTransaction(Level);
                            isoLevel = transaction.IsolationLevel;
                        }
                        break;
                    case DB_TYPE.MSSQL:
                        nonquery("BEGIN TRANSACTION");
                        break;
                    case DB_TYPE.Oracle:
                        break;
                    default:
                        throw new Exception(Misc.Sprachtools2.Translate("Transaction z.Z. noch nicht definiert."));
                }

                TransactionLevel++;
				taStack.Push(t);
                return this;
            }
        }

		/// <summary>
		/// Works only on MySQL and only for ReadCommitted and ReadUncommitted, so ReadCommitted
		/// sends "SET TRANSACTION ISOLATION LEVEL READ COMMITTED". It calls the inner nonquery
		/// directly, so a failure raises the engine's own exception without going through
		/// DatabaseError. Returns the level that was in effect before.
		/// </summary>
		public IsolationLevel SetIsolationLevel(IsolationLevel level)
		{
			IsolationLevel oldLevel = IsolationLevel;
			string strLevel;

			lock (Real_DB_Connection)
			{
                // Bugfix für MS SQL 2012, Transaktionslevel-Nachverfolgung in .Net und SQL stimmten nicht überein
                var t = DateTime.Now;
                Trace.WriteLine("SetIsolationLevel:" + level + " / " + t.ToString(longTimeFormat));
				
				switch (getDB_Type)
				{
					case DB_TYPE.MySQL:
					{
						if (level == IsolationLevel.ReadCommitted)
						{
							strLevel = "COMMITTED";
						}
						else if (level == IsolationLevel.ReadUncommitted)
						{
							strLevel = "UNCOMMITTED";
						}
						else
						{
							throw new Exception(Misc.Sprachtools2.Translate("SetIsolationLevel z.Z. noch nicht definiert."));
						}

						Real_DB_Connection.nonquery("SET TRANSACTION ISOLATION LEVEL READ " + strLevel);
                        isoLevel = level;
						break;
					}
					default:
						throw new Exception(Misc.Sprachtools2.Translate("SetIsolationLevel z.Z. noch nicht definiert."));
				}
			}

			return oldLevel;
		}

        /// <summary>
        /// Savepoints of the current transaction with the newest on top. Commit at level 0 and
        /// Rollback clear it.
        /// </summary>
        System.Collections.Generic.Stack<Savepoint> spStack = new System.Collections.Generic.Stack<Savepoint>();

		/// <summary>
		/// Creates a savepoint tied to the current TransactionNumber, which is 0 when there is no
		/// transaction object.
		/// </summary>
		public Savepoint SetSavepoint()
		{
			return SetSavepoint(new Savepoint(this.TransactionNumber));
		}

        /// <summary>
        /// Works only with the MySQL inner connection. Exceptions are enabled for the SAVEPOINT
        /// statement, so a failure throws instead of ending the process, and the savepoint is
        /// pushed only after the statement succeeded.
        /// </summary>
        public Savepoint SetSavepoint(Savepoint savepoint)
		{
			try
			{
				if (!(this.Real_DB_Connection is DatabaseLibrary.MySQL.MySQL_Connection))
				{
					throw new NotSupportedException("SAVEPOINT not supported");
				}

				if (spStack.Contains(savepoint))
				{
					if (spStack.Peek() != savepoint)
					{
						// Wenn Savepoint existiert, muss ums Update aller höherliegenden Savepoints gekümmert werden.
						// Durch das Setzen eines Savepoints, der bereits existiert, werden alle Oberen gelöscht
						// und durch die aktuelle TA ersetzt, deswegen löschen wir die oberen hier aus der Liste.

						System.Collections.Generic.Stack<Savepoint> cpySavepointStack = new System.Collections.Generic.Stack<Savepoint>();
						// Reverse enumerates from the bottom of the stack, so the pushes rebuild
						// it in the same order. Only entries with the same name are dropped, and
						// the push below puts the re-set savepoint on top once.
						foreach (Savepoint sp in System.Linq.Enumerable.Reverse(spStack))
						{
							if (sp.Name != savepoint.Name)
							{
								cpySavepointStack.Push(sp);
							}
						}
						spStack = cpySavepointStack;
					}
				}

				this.enableExceptions = true;
				nonquery("SAVEPOINT " + savepoint.Name);
				spStack.Push(savepoint);
			}
			catch (Exception e)
			{
				throw e;
			}
			return savepoint;
		}

		/// <summary>
		/// Returns false for a null or unknown savepoint without sending anything. RELEASE
		/// SAVEPOINT is sent only when ServerVers is at least 5000300; otherwise nothing is sent
		/// and the result is still true.
		/// </summary>
		public bool ReleaseSavepoint(Savepoint Savepoint)
		{
            if (Savepoint == null || !spStack.Contains(Savepoint))
            {
                return false;
            }

			if (!(this.Real_DB_Connection is DatabaseLibrary.MySQL.MySQL_Connection))
			{
				throw new NotSupportedException("SAVEPOINT not supported");
			}

			try
			{
				if (ServerVers >= 5000300)
				{
					this.enableExceptions = true;
					this.nonquery("RELEASE SAVEPOINT " + Savepoint.Name);
				}
				return true;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message, "ReleaseSavepoint");
				return false;
			}
			finally
			{
                // Runs whether the release worked or not, and pops every newer savepoint as well
                // as the given one.
                while (spStack.Peek() != Savepoint)
                    spStack.Pop();
                spStack.Pop();
			}
		}

	    public int RollbackToSavepoint(Savepoint Savepoint)
		{
			return RollbackToSavepoint(Savepoint, false);
		}

		/// <summary>
		/// Returns 0 for a null or unknown savepoint and -2 when it belongs to another transaction,
		/// without sending SQL in either case. Returns 1 after rolling back to it and releasing it,
		/// and -1 after any failure, which rolls back the whole transaction.
		/// </summary>
		public int RollbackToSavepoint(Savepoint Savepoint, bool DecreaseLevel)
		{
            if (Savepoint == null || !spStack.Contains(Savepoint))
            {
                return 0;
            }

			if (this.TransactionNumber != Savepoint.TransactionNumber)
			{
				System.Diagnostics.Trace.WriteLine("FEHLER: Abweichende TransactionNumber! (Ist=" + TransactionNumber + " / Soll=" + Savepoint.TransactionNumber + ")");
				return -2;
			}

			if (!(this.Real_DB_Connection is DatabaseLibrary.MySQL.MySQL_Connection))
			{
				throw new NotSupportedException("SAVEPOINT not supported");
			}
			int retVal;
			try
			{
                this.enableExceptions = true;
                nonquery("ROLLBACK TO SAVEPOINT " + Savepoint.Name);
                // The flag is armed again because the previous nonquery cleared it in its finally
                // block.
                this.enableExceptions = true;
                nonquery("RELEASE SAVEPOINT " + Savepoint.Name);

                // RELEASE has removed it on the server, so it leaves the local stack too, with
                // every savepoint above it.
                while (spStack.Peek().Name != Savepoint.Name)
                    spStack.Pop();
                spStack.Pop();

                // With DecreaseLevel set, a level above 1 is lowered by one and one start time is
                // popped, so the rolled-back nesting level needs no Commit of its own.
                if (DecreaseLevel && TransactionLevel > 1)
                {
                    TransactionLevel--;
                    Trace.WriteLine("Korrigierter TransLevel:" + this.TransactionLevel + " / " + taStack.Pop().ToString(longTimeFormat));
                }

				retVal = 1;
			}
			catch
			{
				this.Rollback();
				retVal = -1;
			}

			return retVal;
		}

		#endregion

		#region IDbConnection Member

		public void ChangeDatabase(string Database)
		{
			// Passes the change to the inner connection; the Database property keeps returning the
			// name given to Connect.
			this.Real_DB_Connection.ChangeDatabase(Database);
		}

		// Macht keinen Sinn. Es wird immer innerhalb einer Methode
		// anhand von SQL erstellt (z.B. "nonquery", "getResultReader", etc.)
		IDbCommand IDbConnection.CreateCommand()
		{
			return null;
		}

		/// <summary>
		/// The constructors open the connection through Connect, so this interface member does
		/// nothing.
		/// </summary>
		void IDbConnection.Open()
		{
		}

		/// <summary>
		/// Zum Abfragen oder Setzen des Connectionstrings eines <c>DB_Connection</c>-Objekts.
		/// </summary>
		public string ConnectionString
		{
			// Reads and writes the inner connection's connection string directly.
			get { return Real_DB_Connection.ConnectionString; }
			set { Real_DB_Connection.ConnectionString = value; }
		}

		/// <summary>
		/// Zum Abfragen der Time-Out-Zeit.
		/// </summary>
		public int ConnectionTimeout
		{
			get { return Real_DB_Connection.ConnectionTimeout; }
		}

		/// <summary>
		/// Gibt die Datenbank des letzten Connection.Open zurück
		/// </summary>
		public string Database
		{
            get { return this.database; }
		}

		public ConnectionState State
		{
			get { return this.Real_DB_Connection.State; }
		}

		#endregion

		#region IDbTransaction Member

		/// <summary>
		/// Verringert den Transaktionslevel und schreibt die Transaktion
		/// beim Erreichen von Level 0 fest.
		/// </summary>
		public void Commit()
		{
			// Lowers the level by one and pops one start time. After three BeginTransaction calls,
			// the first two Commits only count down from 3 to 1; the third reaches 0, commits the
			// real transaction or sends COMMIT, and clears the savepoints. A level of 0 or less
			// throws InvalidOperationException.
			lock (Real_DB_Connection)
			{
                if (this.TransactionLevel <= 0)
                {
                    Trace.WriteLine("COMMIT TransLevel:" + this.TransactionLevel);
                    throw new InvalidOperationException(Misc.Sprachtools2.Translate("Keine laufende Transaktion vorhanden."));
                }


                // Bugfix für MS SQL 2012, Transaktionslevel-Nachverfolgung in .Net und SQL stimmten nicht überein
				TransactionLevel--;
				if (this.taStack.Count > 0)
				{
					Trace.WriteLine("COMMIT TransLevel:" + this.TransactionLevel + " / " + this.taStack.Pop().ToString(longTimeFormat));
				}
				else
				{
					Trace.WriteLine("COMMIT TransLevel:" + this.TransactionLevel + " / KEINE laufende TA vorhanden");
				}

                if (TransactionLevel == 0)
                {
                    if (transaction == null)
                    {
                        nonquery("COMMIT");
                    }
                    else
                    {
                        transaction.Commit();
                        transaction = null;
                    }

                    this.spStack.Clear();
                }
            }
		}

		/// <summary>
		/// One start time per open nesting level, pushed by BeginTransaction and popped by Commit.
		/// </summary>
		Stack<DateTime> taStack = new Stack<DateTime>();

		/// <summary>
		/// Joins the recorded start times newest first, because Stack.ToArray returns them in pop
		/// order, separated by a comma and a space. An empty stack gives an empty string.
		/// </summary>
		private string Get_TA_Time_String()
		{
			if (taStack.Count == 0)
			{
				return "";
			}

			int i = 0;
			var sll = new StringBuilder();
			var arr = this.taStack.ToArray();
			foreach (var st in arr)
			{
				sll.Append(st.ToString(longTimeFormat));
				if (++i < arr.Length)
				{
					sll.Append(", ");
				}
			}
			return sll.ToString();
		}

        /// <summary>
        /// Rolls back the whole transaction at any nesting depth, resets the level to 0 and clears
        /// both stacks. The subtraction inside the trace call only changes the logged value before
        /// the reset.
        /// </summary>
        public void Rollback()
        {
			lock (Real_DB_Connection)
			{
                if (this.taStack.Count > 0)
                {
                    Trace.WriteLine("ROLLBACK TransLevel:" + (this.TransactionLevel-=1) + " / " + this.Get_TA_Time_String());
                }
                else
                {
                    Trace.WriteLine("ROLLBACK TransLevel:" + this.TransactionLevel + " / KEINE laufende TA vorhanden");
                }

                this.TransactionLevel = 0;
				this.taStack.Clear();
				this.spStack.Clear();

				// Without a transaction object the rollback is sent as plain SQL.
				if (transaction == null)
                {
                    nonquery("ROLLBACK");
                }
                else
                {
                    transaction.Rollback();
                    transaction = null;
                }
				
            }
        }

		IDbConnection IDbTransaction.Connection
		{
			get { return this; }
		}

		public IsolationLevel IsolationLevel
        {
            // Set by CreateInstance to the engine default, by BeginTransaction with a level, and
            // by SetIsolationLevel.
            get { return isoLevel; }
        }

        public bool InTransaction
        {
            get { return this.TransactionLevel > 0; }
        }

        /// <summary>
        /// The nesting depth of the other engines (ODBC, PostgreSQL); MySQL keeps it in its
        /// connection object.
        /// </summary>
        int transactionLevel;

        /// <summary>
        /// The getter returns 0 for any engine while no transaction object exists.
        /// </summary>
        public int TransactionLevel
        {
            get
            {
                if (transaction == null) return 0;
                if (this.Real_DB_Connection is DatabaseLibrary.MySQL.MySQL_Connection)
                    return (Real_DB_Connection as DatabaseLibrary.MySQL.MySQL_Connection).TransactionLevel;

                return transactionLevel;
            }

            // On MySQL the level lives in the inner connection, so decrements through this setter
            // change that object's counter.
            internal set
            {
                if (this.Real_DB_Connection is DatabaseLibrary.MySQL.MySQL_Connection)
                {
                    (Real_DB_Connection as DatabaseLibrary.MySQL.MySQL_Connection).TransactionLevel = value;
                }
                else
                {
                    transactionLevel = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns 0 without a transaction object. Only MySQL transactions are read; any other
        /// engine with an open transaction throws.
        /// </summary>
        public int TransactionNumber
        {
            get
            {
                if (transaction == null)
                    return 0;
                if (this.Real_DB_Connection is DatabaseLibrary.MySQL.MySQL_Connection)
                    return (transaction as DatabaseLibrary.MySQL.MySQL_Transaction).TransactionNumber;

                throw new Exception(Misc.Sprachtools2.Translate("Die TransactionNumber-Eigenschaft wird für diesen Servertyp noch nicht unterstützt."));
            }
        }

        /// <summary>
        /// Returns null without a transaction object and the MySQL transaction itself when there is
        /// one. Any other transaction type throws.
        /// </summary>
        public IDbTransactionEx CurrentTransaction
        {
            get
            {
                if (transaction == null)
                    return null;
                if (transaction is DatabaseLibrary.MySQL.MySQL_Transaction)
                    return transaction as DatabaseLibrary.MySQL.MySQL_Transaction;

				throw new Exception(Misc.Sprachtools2.Translate("Die CurrentTransaction-Eigenschaft wird für diesen Servertyp noch nicht unterstützt."));
            }
        }

		/// <summary>
		/// Read once from the current culture, when the type is initialized.
		/// </summary>
		private static char CurrencyDecimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator[0];

		/// <summary>
		/// Works only with the MySQL inner connection, under the lock; every other engine throws.
		/// </summary>
		public string Escape(byte[] buffer)
		{
			DatabaseLibrary.MySQL.MySQL_Connection m = Real_DB_Connection as DatabaseLibrary.MySQL.MySQL_Connection;
			if (m != null)
			{
				lock (Real_DB_Connection)
				{
					return m.Escape(buffer);
				}
			}
			throw new Exception(Misc.Sprachtools2.Translate("Die Escape-Funktion wird für diesen Servertyp noch nicht unterstützt."));
		}

		/// <summary>
		/// If the level is above 0 it commits once per open level, which finishes the real
		/// transaction, and then throws reporting the level it found. A level of 2 gives two
		/// Commits and an exception naming 2.
		/// </summary>
		public void TestTransactionComplete()
		{
			int level = this.TransactionLevel;
			if (this.TransactionLevel > 0)
			{
				for (int i = 0; i < level; i++)
				{
					this.Commit();
				}
				Trace.WriteLine("TestTransactionComplete TransLevel:" + this.TransactionLevel + " / " + this.Get_TA_Time_String());
				throw new InvalidOperationException(Misc.Sprachtools2.Translate("Der Transaktionslevel war auf {0} gesetzt hätte aber 0 sein müssen.", level));
			}
		}

		public bool Ping()
		{
			// False while there is no inner connection.
			return (this.Real_DB_Connection == null) ? false : this.Real_DB_Connection.Ping();
		}

		/// <summary>
		/// One hour in milliseconds, the longest a cached server time is used before the server is
		/// asked again.
		/// </summary>
		const double EINE_STUNDE = 3600000;
		double lastTickCount = 0;

        /// <summary>
        /// Milliseconds since system start as a 32-bit value, which wraps around about every 49.7
        /// days. GetDateTime detects the wrap because the value then falls below lastTickCount.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint GetTickCount();

        [DllImport("kernel32.dll")]
        public static extern ulong GetTickCount64();

		public void ServerZeitAbrufen()
		{
            // Moving lastTickCount back one hour makes the tick difference at least EINE_STUNDE,
            // so the following GetDateTime(true) asks the server before the result goes to
            // ZeitSetzen.SetzeSystemzeit.
            lastTickCount = Convert.ToDouble(GetTickCount()) - EINE_STUNDE;
			ZeitSetzen.SetzeSystemzeit(this.GetDateTime(true));
		}

        /// <summary>
        /// Server time minus the tick count at the moment it was read; adding the current tick
        /// count gives the estimated server time. MinValue means no server time has been read yet.
        /// </summary>
        private DateTime refDateTime = DateTime.MinValue;

        /// <summary>
		/// Wandelt ein Datum in einen String für die DB um
        /// </summary>
		public static string DateToDBString(DateTime dt)
		{
			// Parts are not padded: month 3 and day 7 give "-3-7" after the year, unlike
			// DateTimeToDBString, which writes "03" and "07".
			return dt.Year + "-" + dt.Month + "-" + dt.Day;
		}

		/// <summary>
		/// Liest ein Datum aus einem aus der DB gelesenen String
		/// </summary>
		public static DateTime DBStringToDate(string s)
		{
			DateTime datetime = new DateTime();

			// Only the first 10 characters are parsed. The all-zero dates, with or without a time,
			// and an empty string give DateTime.MinValue.
			if (!s.Equals(""))
			{
				// The separator is chosen by the first test that matches, in the order '.', '-',
				// '/'. Each one brings its own format and culture. A string with none of them
				// gives DateTime.MinValue, and a shorter-than-ten-character string with a
				// separator makes Substring throw.
				if (s.IndexOf('.') != -1)
				{
					if (!s.StartsWith("00.00.0000"))
					{
						datetime = DateTime.ParseExact(s.Substring(0, 10), "dd.MM.yyyy", DbTools.CI_de_DE);
					}
				}
				else if (s.IndexOf('-') != -1)
				{
					if (!s.StartsWith("0000-00-00"))
					{
						datetime = DateTime.ParseExact(s.Substring(0, 10), "yyyy-MM-dd", DbTools.CI_en_US);
					}
				}
				else if (s.IndexOf('/') != -1)
				{
					if (!s.StartsWith("00/00/0000"))
					{
						datetime = DateTime.ParseExact(s.Substring(0, 10), "dd/MM/yyyy", DbTools.CI_es_CO);
					}
				}
			}
			
			return datetime;
		}

		/// <summary>
		/// Wandelt ein DateTime in einen String für die DB um
		/// </summary>
        public static string DateTimeToDBString(DateTime dt)
        {
            // Midnight gives only the date. Any other time adds hours, minutes and seconds, with
            // milliseconds dropped, so 14:05:09.500 is written as 14:05:09. A time of only 250 ms
            // is not zero, so it still gets " 00:00:00".
            TimeSpan ts = dt.TimeOfDay;
            if (ts.TotalMilliseconds == 0)
            {
                return dt.Year.ToString("0000") + "-" + dt.Month.ToString("00") + "-" + dt.Day.ToString("00");
            }
            else
            {
                return dt.Year.ToString("0000") + "-" + dt.Month.ToString("00") + "-" + dt.Day.ToString("00")
                     + " " + dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00") + ":" + dt.Second.ToString("00");
            }
        }

		/// <summary>
		/// Wandelt einen aus der DB gelesenen DateTime-Wert in ein FenvitoDate um
        /// </summary>
		public static FenvitoDate DBStringToFenvitoDate(object obj)
        {
            // DBNull gives null. Any value other than a DateTime throws InvalidCastException on
            // the cast.
            if (obj is System.DBNull)
                return null;

            return new FenvitoDate((DateTime)obj);
        }

		/// <summary>
		/// Wandelt eine Dezimalzahl in einen String für die DB um
		/// </summary>
		public static string DecimalToDBDecimal(decimal d)
		{
            return DbTools.ValueToDBValue(d);
		}

		/// <summary>
		/// Wandelt eine Int-Zahl in einen String für die DB um, -1 wird zu NULL
		/// </summary>
		public static string IntToDB(int val)
		{
            // -1 works as the marker for NULL; DBToInt reverses it.
            if (val != -1)
            {
                return val.ToString();
            }
            return "NULL";
        }

        public static int DBToInt(object s)
        {
            // null and DBNull both become -1, the same marker IntToDB writes as NULL.
            if (s == null || s is System.DBNull)
            {
                return -1;
            }
            return Convert.ToInt32(s);
        }

		/// <summary>
		/// Wenn die Variable vor dem Aufruf 0 oder -1 ist wird <code>null</code> übergeben
		/// </summary>
		public static object NullsafeInt(int Val)
		{
			// Both 0 and -1 count as empty and give null.
			if (Val != 0 && Val != -1)
				return Val;
			return null;
		}

		/// <summary>
		/// Wenn die Variable vor dem Aufruf null oder leer ist wird <code>null</code> übergeben
		/// </summary>
		public static object NullsafeString(string Val)
		{
			// Both null and the empty string give null.
			if (Val != null && Val != "")
				return Val;
			return null;
		}

        [Misc.FenvitoNonSerialisable]
        public bool ServerZeitVerwenden
		{
            get
			{
                return this.serverZeitVerwenden;
			}

			set
			{
                this.serverZeitVerwenden = value;
			}
		}

        // Wenn ServerZeitVerwenden false ist, dann wird kein SQL ausgeführt, sondern die Datums/Zeitstempelerstellung von .Net genutzt:
        // lastTickCount: Wenn TickCount sich negativ entwickelt hat (also Überlauf des 32 Bit-Zählers), dann SQL ausführen.
        // lastTickCount wird auf -eine Stunde zurückgesetzt, daher nach einer Stunde wird SQL ausgeführt, um zeitlich zurückbleibenden Abgleich zu korrigieren.
        public DateTime GetDateTime()
        {
            return GetDateTime(false);
        }

        /// <summary>
        /// Override true asks the server even when ServerZeitVerwenden is false. The loop works as
        /// an if: every pass returns or breaks. It queries the server when no reference exists,
        /// when the tick counter went backwards, or when an hour has passed. For example, at tick
        /// 1,000,000 with a server time of 12:00:00 the reference is 16 min 40 s earlier, and at
        /// tick 1,060,000 GetSpecialDateTime gives 12:01:00.
        /// </summary>
        public DateTime GetDateTime(bool Override)
        {
            if (!Override)
            {
                if (!this.serverZeitVerwenden)
                {
                    return DateTime.Now;
                }
            }

			double tickcount = Convert.ToDouble(GetTickCount());
			while (this.refDateTime == DateTime.MinValue || tickcount < this.lastTickCount || (tickcount - this.lastTickCount) >= EINE_STUNDE)
			{
				// lastTickCount is updated before the query, so a failed query does not cause
				// another attempt before the next hour.
				this.lastTickCount = tickcount;
				object obj;
				try
				{
					// With exceptions enabled a failing query throws instead of ending the
					// process. Only NullReferenceException is caught; it leads to the estimate
					// from the cached reference, which is MinValue plus the tick count if none was
					// stored.
					this.enableExceptions = true;
					obj = this.getScalar("SELECT " + Functions.DateAndTime.ExpressionString);
				}
				catch (System.NullReferenceException)
				{
					break;
				}

				if (obj == null)
				{
					throw new Exception(Misc.Sprachtools2.Translate("GetDateTime wird für diesen Servertyp noch nicht unterstützt."));
				}

				// Drivers that return the time as another type are converted with
				// Convert.ToDateTime.
				DateTime dt = (obj is System.DateTime) ? (DateTime)obj : Convert.ToDateTime(obj);
				this.refDateTime = dt.AddMilliseconds(-tickcount);
				return dt;
			}

            return GetSpecialDateTime();
        }

        public DateTime GetSpecialDateTime()
        {
            // Estimates the server time from the stored reference and the current tick count,
            // without any SQL.
            return this.refDateTime.AddMilliseconds(Convert.ToDouble(GetTickCount()));
        }

        public DateTime GetDate()
        {
            // Follows the same ServerZeitVerwenden rule as GetDateTime and drops the time part.
            return this.GetDateTime().Date;
        }

		public string Server
		{
			// The server, port, user and password properties return the values of the last
			// Connect, or the values from SetEncryptedData.
			get { return this.server; }
		}
		public uint Port
		{
			get { return this.port; }
		}
		public string User
		{
			get { return this.username; }
		}
		public string Password
		{
			get { return this.password; }
		}
		public static string[] GetInterfaces
		{
			get
			{
				// The names are uppercased to match the uppercase comparison in CreateInstance,
				// and the first two fields returned by GetFields are left out.
				Type t = typeof(DB_INTERFACE);
				FieldInfo[] tInfos = t.GetFields();
				string[] list = new string[tInfos.Length - 2];
				for (int i = 2; i < tInfos.Length; ++i)
				{
					list[i - 2] = tInfos[i].Name.ToUpper();
				}
				return list;
			}
		}

		public string getIFace
		{
			get
			{
				// An empty name is read from the registry, which also caches it in iface.
				if (iface == "")
				{
					return GetIFace();
				}
				else
				{
					return iface;
				}
			}
		}

		/// <summary>
		/// Uses the same thread-slot and registry fallback as the registry constructor. A missing
		/// value gives "unknown", which getDB_Type maps to Unknown and CreateInstance rejects. The
		/// value always overwrites the iface field.
		/// </summary>
		string GetIFace( )
		{
            string str;
            try
            {
				str = Thread.GetData(Thread.GetNamedDataSlot("FENVITO Avenue RegPath")).ToString();
            }
            catch
            {
                str = @"Software\Valnefen\Fenvito";
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(str))
			{
                iface = key.GetValue("Interface", "unknown").ToString();
            }
			
            return iface;
		}

		public DB_TYPE getDB_Type
		{
			get
			{
				if (iface == "")
				{
					this.GetIFace();
				}
				string ifc = iface.ToUpper();
				// Only the part before the first underscore counts: "MYSQL_ODBC" becomes "MYSQL"
				// and gives DB_TYPE.MySQL, while "POSTGRESQL" has no underscore and is used whole.
				// An underscore at position 0 leaves the name unchanged.
				int i = ifc.IndexOf('_');
				if (i > 0) ifc = ifc.Substring(0, i);
				switch (ifc)
				{
					case "DB2": return DB_TYPE.DB2;
					case "INFORMIX": return DB_TYPE.Informix;
					case "INTERBASE": return DB_TYPE.Interbase;
					case "MSSQL": return DB_TYPE.MSSQL;
					case "MYSQL": return DB_TYPE.MySQL;
					case "ORACLE": return DB_TYPE.Oracle;
					case "POSTGRESQL": return DB_TYPE.PostgreSQL;
					case "SYBASE": return DB_TYPE.Sybase;
					case "FIREBIRD": return DB_TYPE.Firebird;
					default: return DB_TYPE.Unknown;
				}
			}
		}

        public bool HasFeature(DB_FEATURES Feature)
        {
            // Passed straight to the inner connection, without the lock.
            return Real_DB_Connection.HasFeature(Feature);
        }

        internal void SetEncryptedData(string encUser, string encPass)
        {
            // Replaces the stored credentials that Reconnect passes to the inner connection, so a
            // later reconnect uses these values.
            this.username = encUser;
            this.password = encPass;
        }
    }
}
