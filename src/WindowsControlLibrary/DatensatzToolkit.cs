/*
 * Declares ApplicationException subclasses for timeouts, duplicate entries, missing records,
 * forbidden actions, missing permissions and inconsistent data. Each has a German default message
 * plus a message-only constructor and a message-with-inner constructor. DatensatzToolkit adds
 * static helpers that treat rows as equal when their IDs match, map a null row to ID 0 and accept
 * only IDs of 1 or more as valid.
 */
using System;
using System.Windows.Forms;

namespace WindowsControlLibrary
{
	public class FenvitoTimeoutException : ApplicationException
	{
		public FenvitoTimeoutException() : base("Transaktions-Timeout der Datenbank")
		{
		}

		public FenvitoTimeoutException(string msg) : base(msg)
		{
		}

		public FenvitoTimeoutException(string msg, Exception inner) : base(msg, inner)
		{
		}
	}

	public class FenvitoDuplicateEntryException : ApplicationException
	{
		public FenvitoDuplicateEntryException() : base("Dieser Datensatz existiert bereits.")
		{
		}

		public FenvitoDuplicateEntryException(string msg) : base(msg)
		{
		}

		public FenvitoDuplicateEntryException(string msg, Exception inner) : base(msg, inner)
		{
		}
	}

	public class FenvitoRecordNotFoundException : ApplicationException
	{
		public FenvitoRecordNotFoundException() : base("Der Datensatz konnte nicht gefunden werden.")
		{
		}

		public FenvitoRecordNotFoundException(string msg) : base(msg)
		{
		}

		public FenvitoRecordNotFoundException(string msg, Exception inner) : base(msg, inner)
		{
		}
	}

	public class FenvitoIllegalOperationException : ApplicationException
	{
		public FenvitoIllegalOperationException() : base("Diese Aktion ist für den angegebenen Datensatz derzeit nicht gültig.")
		{
		}

		public FenvitoIllegalOperationException(string msg) : base(msg)
		{
		}

		public FenvitoIllegalOperationException(string msg, Exception inner) : base(msg, inner)
		{
		}
	}

	public class FenvitoPermissionDeniedException : ApplicationException
	{
		public FenvitoPermissionDeniedException() : base("Sie haben nicht die erforderliche Berechtigung, um diese Aktion auszuführen.")
		{
		}

		public FenvitoPermissionDeniedException(string msg) : base(msg)
		{
		}

		public FenvitoPermissionDeniedException(string msg, Exception inner) : base(msg, inner)
		{
		}
	}

	public class FenvitoConsistencyException : ApplicationException
	{
		public FenvitoConsistencyException() : base("Es ist ein Fehler beim Laden des Datensatzes aufgetreten. Möglicherweise sind die Daten korrupt.")
		{
		}

		public FenvitoConsistencyException(string msg) : base(msg)
		{
		}

		public FenvitoConsistencyException(string msg, Exception inner) : base(msg, inner)
		{
		}
	}


	public sealed class DatensatzToolkit
	{
		public const Int32 StandardDatensatzID = 1;
		/// <summary>
		/// Returned by GetNullSafeID for null and rejected by IsValidID.
		/// </summary>
		public const Int32 NullDatensatzID = 0;
		
		/// <summary>
		/// Identical references, including two nulls, compare true, and a single null gives false.
		/// Otherwise only the IDs count, so two distinct objects with ID 5 are equal.
		/// </summary>
		public static bool Vergleich(IDatabaseRow d1, IDatabaseRow d2)
		{
			if (d1 == d2) {
				return true;
			}
			if (d1 == null || d2 == null) {
				return false;
			}
			return (d1.ID == d2.ID);
		}

		/// <summary>
		/// Lets callers read an ID without checking for null first.
		/// </summary>
		public static int GetNullSafeID(IDatabaseRow datensatz) 
		{
			if (datensatz == null) {
				return NullDatensatzID;
			} else {
				return datensatz.ID;
			}
		}

		/// <summary>
		/// IDs start at StandardDatensatzID, so 0 and negatives fail;
		/// IsValidID(GetNullSafeID(null)) is false.
		/// </summary>
		public static bool IsValidID(int ID) 
		{
			return (ID >= StandardDatensatzID);
		}
	}
}
