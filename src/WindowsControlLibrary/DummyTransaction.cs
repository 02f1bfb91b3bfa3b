/*
 * A transaction object that does nothing: it reports no connection and an unspecified isolation
 * level, and a single shared instance is offered through Instance.
 */
using System.Data;

namespace WindowsControlLibrary
{
	public class DummyTransaction : IDbTransaction
	{
        public static readonly DummyTransaction Instance = new DummyTransaction();

        public System.Data.IDbConnection Connection
        {
            get { return null; }
        }
        public System.Data.IsolationLevel IsolationLevel
        {
            get { return IsolationLevel.Unspecified; }
        }
        /// <summary>
        /// Neither Commit nor Rollback touches any database, so Rollback undoes nothing.
        /// </summary>
        public void Commit()
        {
        }
        public void Rollback()
        {
        }
        public void Dispose()
        {
        }
    }// class DummyTransaction
}// namespace WindowsControlLibrary
