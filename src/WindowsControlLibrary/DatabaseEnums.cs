/*
 * Enumerations naming database interfaces, error categories, server products, features and
 * maintenance states.
 */
using System;

namespace WindowsControlLibrary {
	public enum DB_INTERFACE {
		UNKNOWN, MySQL_Direct, PostgreSQL
	}

	public enum DB_EXCEPTIONS {
		AccessDeniedException, ConstraintException, DeadlockException, DuplicateEntryException, GrantException, LostConnectionException, ServerShutDown, TableNotLockedException, TimeoutException, UnknownException
	}

	public enum DB_TYPE {
		Unknown, DB2, Informix, Interbase, MSSQL, MySQL, Oracle, PostgreSQL, Sybase, Firebird
	}

	public enum DB_FEATURES {
		SelectLimit, ColumnReorder
	}

	public enum DB_Wartung {
		/// <summary>
		/// DbUpdate and Done take 1 and 2 by counting on from Installation, while Pending and
		/// EinrichtungsKey are set explicitly.
		/// </summary>
		Installation = 0x00000000,
		DbUpdate,
		Done,
		Pending = 99,

		EinrichtungsKey = 0x10000000
	}
}
