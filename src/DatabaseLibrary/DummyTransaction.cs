using System;
using System.Data;

namespace DatabaseLibrary {

	/// <summary>
	/// A transaction that doesn't actually do anyting but can be executed to simplify your code.
	/// </summary>
	public class DummyTransaction : IDbTransaction {
	
		/// <summary>
		/// Shared stateless instance; every member is a no-op, so one object serves all callers.
		/// </summary>
		public static readonly DummyTransaction Instance;
		
		static DummyTransaction() {
			Instance = new DummyTransaction();
		}
		
		public DummyTransaction () {
		}
		
		#region IDbTransaction Members
		
		/// <summary>
		/// Always null: there is no connection behind this transaction, so callers must not
		/// dereference it.
		/// </summary>
		public IDbConnection Connection {
			get {
				return null;
			}
		}
		
		public IsolationLevel IsolationLevel {
			get {
				return System.Data.IsolationLevel.Unspecified;
			}
		}
		
		public void Commit() {
			//empty
		}
		
		public void Rollback() {
			//empty
		}
		
		#region IDisposable Members
		
		public void Dispose() {
			//empty
		}
		
		#endregion
		#endregion
	}
}
