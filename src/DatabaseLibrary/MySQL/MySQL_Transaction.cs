using System;
using System.Data;

using DatabaseLibrary.Misc;

namespace DatabaseLibrary.MySQL {

	/// <summary>
	/// Wraps a server transaction on a MySQL_Connection with literal BEGIN, COMMIT and ROLLBACK
	/// statements.
	/// </summary>
	internal sealed class MySQL_Transaction:MarshalByRefObject, IDbTransactionEx {
		static readonly string CLASSNAME="MySQL_Transaction";
		static int transactionCounter;
		MySQL_Connection _connection;
		bool _disposed;
		/// <summary>
		/// Each transaction gets a new number; a savepoint is valid only in the one it was set in.
		/// </summary>
		readonly int transactionNumber=System.Threading.Interlocked.Increment(ref transactionCounter);

		public int TransactionNumber {
			get { return transactionNumber; }
		}

		public bool InTransaction {
			get { return _connection!=null; }
		}

		public int TransactionLevel {
			get { return _connection==null ? 0 : _connection.TransactionLevel; }
		}

		internal MySQL_Transaction(MySQL_Connection conn):this(conn, IsolationLevel.RepeatableRead) {
		}

		IsolationLevel _isolation=IsolationLevel.RepeatableRead;

		internal MySQL_Transaction(MySQL_Connection conn, IsolationLevel isolation) {
			_connection=conn;
			_isolation=isolation;
			// A level other than the default RepeatableRead is set before BEGIN, for this
			// transaction only.
			switch(isolation) {
				case IsolationLevel.ReadUncommitted: _connection.nonquery("SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED"); break;
				case IsolationLevel.ReadCommitted: _connection.nonquery("SET TRANSACTION ISOLATION LEVEL READ COMMITTED"); break;
				case IsolationLevel.Serializable: _connection.nonquery("SET TRANSACTION ISOLATION LEVEL SERIALIZABLE"); break;
			}
			// BEGIN is sent here, so constructing the object already opens the transaction.
			_connection.nonquery("BEGIN");
		}

		~MySQL_Transaction() { Dispose(false); }

		public void Dispose() {
			System.GC.SuppressFinalize(this);
			Dispose(true);
		}

		/// <summary>
		/// While a connection is still held, that is without Commit or Rollback, the transaction is
		/// rolled back and the flag read by CheckDisposed is set; after Commit or Rollback it has no
		/// effect.
		/// </summary>
		private void Dispose(bool disposing) {
			if(disposing) {
				if(_connection!=null) {
					Rollback();
					_disposed=true;
				}
			}
		}

		internal void CheckDisposed() {
			if(_disposed) {
				throw new ObjectDisposedException(CLASSNAME);
			}
		}

		public MySQL_Connection Connection {
			get {
				return _connection;
			}
		}

		IDbConnection IDbTransaction.Connection {
			get {
				return _connection;
			}
		}

		public IsolationLevel IsolationLevel {
			get {
				if(_connection==null) {
					throw(new System.InvalidOperationException(Sprachtools2.Translate("Exception_NoTransaction")));
				}

				return _isolation;
			}
		}

		public void Commit() {
			CheckDisposed();
			if(_connection==null) {
				throw(new System.InvalidOperationException(Sprachtools2.Translate("Exception_NoTransaction")));
			}
			_connection.nonquery("COMMIT", null);
			// A null connection marks the transaction as finished, so a later Commit, Rollback or
			// IsolationLevel throws.
			_connection=null;
		}

		public void Rollback() {
			CheckDisposed();
			if(_connection==null) {
				throw(new System.InvalidOperationException(Sprachtools2.Translate("Exception_NoTransaction")));
			}
			_connection.nonquery("ROLLBACK", null);
			_connection=null;
		}

	}

}
