using System;
using DatabaseLibrary.Misc;

namespace DatabaseLibrary.Base
{
    #region ConstraintException

    /// <summary>
    /// tritt auf, wenn eine Fremdschlüsselbeziehung nicht erfüllt wird.
    /// </summary>
    public class FenvitoConstraintException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoConstraintException"/> class.
        /// </summary>
        public FenvitoConstraintException()
            : base("Der Datensatz konnte nicht gelöscht werden, da er verwendet wird.")
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoConstraintException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoConstraintException(string msg)
            : base(msg)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoConstraintException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoConstraintException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }

    #endregion

    #region Deadlock Exception
    
    /// <summary>
    /// tritt auf, wenn eine sich ausschließende Datenbanksperre entdeckt wird.
    /// </summary>
    public class FenvitoDeadLockException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoDeadLockException"/> class.
        /// </summary>
        public FenvitoDeadLockException()
            : base("Eine sich ausschließende Datenbanksperre wurde entdeckt.")
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoDeadLockException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoDeadLockException(string msg)
            : base(msg)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoDeadLockException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoDeadLockException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }
    #endregion

    #region Table Not Locked Exception


    /// <summary>
    /// tritt auf, wenn eine Tabelle nicht mit LOCK TABLES gesperrt wurde.
    /// </summary>
    public class FenvitoTableNotLockedException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoTableNotLockedException"/> class.
        /// </summary>
        public FenvitoTableNotLockedException()
            : base("Die Tabelle wurde nicht mit LOCK TABLES gesperrt.")
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoTableNotLockedException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoTableNotLockedException(string msg)
            : base(msg)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoTableNotLockedException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoTableNotLockedException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }
    #endregion

    #region Timeout Exception
    /// <summary>
    /// tritt auf, wenn ein datenbank-timeout bei der transaktionsdurchführung auftritt
    /// </summary>
    public class FenvitoTimeoutException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoTimeoutException"/> class.
        /// </summary>
        public FenvitoTimeoutException()
            : base("Transaktions-Timeout der Datenbank")
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoTimeoutException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoTimeoutException(string msg)
            : base(msg)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoTimeoutException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoTimeoutException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }
    #endregion

    #region DuplicateEntry Exception

    /// <summary>
    /// tritt auf, wenn ein Datensatz in ein Handle kopiert werden soll,
    /// welches schon über diesen Datensatz verfügt
    /// </summary>
    public class FenvitoDuplicateEntryException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoDuplicateEntryException"/> class.
        /// </summary>
        public FenvitoDuplicateEntryException()
            : base(Sprachtools2.Translate("Dieser Datensatz existiert bereits."))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoDuplicateEntryException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoDuplicateEntryException(string msg) : this(msg, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoDuplicateEntryException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoDuplicateEntryException(string msg, Exception inner)
            : base(msg.Replace("Duplicate entry", Sprachtools2.Translate("Doppelter Eintrag")).Replace("for key", Sprachtools2.Translate("für Schlüssel")), inner)
        { }
    }
    #endregion

    #region RecordNotFound Exception

    /// <summary>
    /// tritt auf, wenn ein Datensatz absolut nicht gefunden wird
    /// </summary>
    public class FenvitoRecordNotFoundException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoRecordNotFoundException"/> class.
        /// </summary>
        public FenvitoRecordNotFoundException()
            : base(Sprachtools2.Translate("Der Datensatz konnte nicht gefunden werden."))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoRecordNotFoundException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoRecordNotFoundException(string msg) : base(msg) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoRecordNotFoundException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoRecordNotFoundException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }
    #endregion

    #region IllegalOperationException

    /// <summary>
    /// tritt auf, wenn eine Operation auf einen Datensatz ausgeführt werden soll, bei der die Konstellation
    /// des Datensatzes in der Datenbank dagegen spricht
    /// </summary>
    public class FenvitoIllegalOperationException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoIllegalOperationException"/> class.
        /// </summary>
        public FenvitoIllegalOperationException()
            : base(Sprachtools2.Translate("Diese Aktion ist für den angegebenen Datensatz derzeit nicht gültig."))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoIllegalOperationException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoIllegalOperationException(string msg) : base(msg) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoIllegalOperationException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoIllegalOperationException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }
    #endregion

    #region CancelOperationException

    /// <summary>
    /// tritt auf, wenn eine Operation auf einen Datensatz abgebrochen werden muss
    /// </summary>
    public class FenvitoCancelOperationException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoCancelOperationException"/> class.
        /// </summary>
        public FenvitoCancelOperationException()
            : base(Sprachtools2.Translate("Die aktuelle Operation wurde abgebrochen."))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoCancelOperationException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoCancelOperationException(string msg) : base(msg) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoCancelOperationException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoCancelOperationException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }

    #endregion

    #region PermissionDeniedException

    /// <summary>
    /// tritt auf, wenn die erforderliche Berechtigung für eine Aktion fehlt
    /// </summary>
    public class FenvitoPermissionDeniedException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoPermissionDeniedException"/> class.
        /// </summary>
        public FenvitoPermissionDeniedException()
            : base(Sprachtools2.Translate("Sie haben nicht die erforderliche Berechtigung, um diese Aktion auszuführen."))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoPermissionDeniedException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoPermissionDeniedException(string msg) : base(msg) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoPermissionDeniedException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoPermissionDeniedException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }
    #endregion

    #region ConsistencyException

    /// <summary>
    /// tritt auf, wenn beim Laden eines Datensatzes ein Fehler auftritt (z.B. korrupte Daten)
    /// </summary>
    public class FenvitoConsistencyException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoConsistencyException"/> class.
        /// </summary>
        public FenvitoConsistencyException()
            : base(Sprachtools2.Translate("Es ist ein Fehler beim Laden des Datensatzes aufgetreten. Möglicherweise sind die Daten korrupt."))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoConsistencyException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoConsistencyException(string msg) : base(msg) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoConsistencyException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoConsistencyException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }
    #endregion

    #region DemoException

    /// <summary>
    /// tritt auf, wenn das Datensatzlimit der Demo-Version erreicht wurde
    /// </summary>
    public class FenvitoDemoException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoDemoException"/> class.
        /// </summary>
        public FenvitoDemoException()
            : base(Sprachtools2.Translate("Das Datensatzlimit der Demo-Version wurde erreicht."))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoDemoException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public FenvitoDemoException(string msg) : base(msg) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FenvitoDemoException"/> class.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="inner">The inner.</param>
        public FenvitoDemoException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }
    #endregion

    /// <summary>
    /// Beinhaltet Hilfsmethoden für die Arbeit mit Datensätzen wie dem Vergleichen
    /// </summary>
    public sealed class DatensatzToolkit
    {
        /// <summary>
        /// Die ID des "Standard"-Datensatzes
        /// </summary>
        public const int StandardDatensatzID = 1;

        /// <summary>
        /// Die ID des "Null"-Datensatzes
        /// </summary>
        public const int NullDatensatzID = 0;



        /// <summary>
        /// Vergleicht zwei Datensätze auf ihre ID
        /// </summary>
        /// <param name="d1">Datensatz 1</param>
        /// <param name="d2">Datensatz 2</param>
        /// <returns></returns>
        public static bool Vergleich(IDatabaseRow d1, IDatabaseRow d2)
        {
            // Referenz prüfen
            if (d1 == d2)
                return true;

            // Both operands are interface-typed, so the check above compares references. Two nulls
            // already returned true there, so reaching here with one null means exactly one side
            // is null and the rows are unequal.
            if (d1 == null)
                return false;

            // Same reasoning as above for the second argument. After this point both rows are
            // non-null and distinct objects.
            if (d2 == null)
                return false;

            // Only the ID is compared, not the type or table. Two rows from different tables that
            // both have ID 5 count as equal, and so do two rows that both have ID 0.
            return (d1.ID == d2.ID);
        }

        /// <summary>
        /// Gibt die DatensatzID des übergebenen Datensatzes zurück, oder 0, falls der Datensatz null ist
        /// </summary>
        /// <param name="datensatz"></param>
        /// <returns></returns>
        public static int GetNullSafeID(IDatabaseRow datensatz)
        {
            // A null row yields 0, the same value as a row whose ID is 0, so a caller cannot tell
            // these two cases apart from the result.
            if (datensatz == null)
                return NullDatensatzID;

            return datensatz.ID;
        }

        /// <summary>
        /// Prüft, ob die ID einem gültigen, nicht-nullKey-Datensatz zugeordnet ist
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <returns></returns>
        public static bool IsValidID(int ID)
        {
            // IDs of 1 and above are valid, which includes the standard record. Zero, the null
            // record, and all negative IDs are invalid. For example, -3 gives false, 0 gives
            // false, 1 gives true and 42 gives true.
            return (ID >= StandardDatensatzID);
        }

        /// <summary>
        /// Prüft, ob die ID einem gültigen, nicht-nullKey-Datensatz zugeordnet ist
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <returns></returns>
        public static bool IsValidID(int? ID)
        {
            // A missing value is invalid. The lifted comparison alone would already give false for
            // null, and HasValue states that explicitly. Otherwise the accepted range is the same
            // as in the int overload.
            return (ID.HasValue && ID >= StandardDatensatzID);
        }
    }

}
