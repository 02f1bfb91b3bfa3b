using System;

namespace DatabaseLibrary
{
	public class FenvitoException : Exception
	{
		public readonly int nativeError;
		public readonly DB_EXCEPTIONS dbException;

		/// <summary>
		/// The constructor without details leaves dbException at its default,
		/// AccessDeniedException, the first enum member.
		/// </summary>
		public FenvitoException(string message) : base(message)
		{
			nativeError = 0;
		}

		public FenvitoException(string message, int NativeError, DB_EXCEPTIONS DbException) : base(message)
		{
			nativeError = NativeError;
			dbException = DbException;
		}
	} //class
} //namespace
