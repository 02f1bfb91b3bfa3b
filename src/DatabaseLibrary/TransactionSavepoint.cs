/*
 * Gives callers one begin, commit and rollback shape whether or not the connection is already
 * inside a transaction. Inside one, it sets a savepoint; otherwise it starts a transaction of its
 * own. Commit and Rollback act on whichever was set up, and the first one that succeeds closes the
 * wrapper, so later calls do nothing.
 */
using System;
using System.Data;

namespace DatabaseLibrary {
    /// <summary>
    /// A wrapper for a transaction or savepoint.
    /// </summary>
    public class TransactionSavepoint
    {
        /// <summary>
        /// Set only after a commit or rollback succeeds; a failed attempt leaves it false, so the
        /// call can be repeated.
        /// </summary>
        bool closed = false;

        DB_Connection dbConn;
        IDbTransaction transaction;
        Savepoint savepoint;

        public TransactionSavepoint(DB_Connection DbConn)
        {
            if (DbConn == null)
                throw new ArgumentNullException();
            dbConn = DbConn;
        }

        public void BeginTransaction()
        {
            if (dbConn.InTransaction)
            {
                savepoint = dbConn.SetSavepoint();
            }
            else
            {
                transaction = dbConn.BeginTransaction();
            }
        }

        public void Commit()
        {
            if (closed)
                return;

            // Errors are traced and passed on; the object is marked closed only once the commit
            // or rollback went through.
            try
            {
                //Activate exceptions
                dbConn.EnableExceptions();

                if (savepoint != null)
                {
                    dbConn.ReleaseSavepoint(savepoint);
                }
                else if (transaction != null)
                {
                    transaction.Commit();
                }
                else
                {
                    // Reached when BeginTransaction was never called, so the commit goes through
                    // the connection itself.
                    dbConn.Commit();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                throw;
            }
            closed = true;
        }

        public void Rollback()
        {
            if (closed)
                return;

            try
            {
                //Activate exceptions
                dbConn.EnableExceptions();

                if (savepoint != null)
                {
                    dbConn.RollbackToSavepoint(savepoint, false);
                }
                else if (transaction != null)
                {
                    transaction.Rollback();
                }
                else
                {
                    // With neither a savepoint nor a transaction of its own, the rollback is left
                    // to the connection.
                    dbConn.Rollback();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                throw;
            }
            closed = true;
        }

        public bool IsClosed
        {
            get { return closed; }
        }

        public bool IsSavePointMode
        {
            // True only when BeginTransaction ran while the connection was already in a
            // transaction.
            get { return !(savepoint == null); }
        }
    }
}
