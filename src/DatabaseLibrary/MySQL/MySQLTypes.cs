/*
 * Internal MySQL codes: client status values, field-type bytes, and selected server (ER) and
 * client (CR) error numbers.
 */
namespace DatabaseLibrary.MySQL {

		internal enum CMySQL_Status {
			MYSQL_STATUS_READY,
			MYSQL_STATUS_GET_RESULT,
			MYSQL_STATUS_USE_RESULT,
		}
	
		/// <summary>
		/// Typed as byte so a field-type byte converts to this enum with a cast; values jump from
		/// 16 to 246, so bytes in between have no named member.
		/// </summary>
		internal enum CField_Types : byte {
			FT_DECIMAL = 0,
			FT_TINY = 1,
			FT_SHORT = 2,
			FT_LONG = 3,
			FT_FLOAT = 4,
			FT_DOUBLE = 5,
			FT_NULL = 6,
			FT_TIMESTAMP = 7,
			FT_LONGLONG = 8,
			FT_INT24 = 9,
			FT_DATE = 10,
			FT_TIME = 11,
			FT_DATETIME = 12,
			FT_YEAR = 13,
			FT_NEWDATE = 14,
			FT_VARCHAR = 15,
			FT_BIT = 16,
			FT_NEWDECIMAL = 246,
			FT_ENUM = 247,
			FT_SET = 248,
			FT_TINY_BLOB = 249,
			FT_MEDIUM_BLOB = 250,
			FT_LONG_BLOB = 251,
			FT_BLOB = 252,
			FT_VAR_STRING = 253,
			FT_STRING = 254,
			FT_GEOMETRY = 255,
		}
	
		internal enum ER {
			TABLEACCESS_DENIED_ERROR = 1142,
			SERVER_SHUTDOWN = 1053,
		}
	
		/// <summary>
		/// Client-side error numbers, all in the 2000 range, unlike the server errors above.
		/// </summary>
		internal enum CR {
			CONNECTION_ERROR = 2002,
			CONN_HOST_ERROR = 2003,
			UNKNOWN_HOST = 2005,
			SERVER_LOST = 2013,
			CR_IPSOCK_ERROR = 2004,
		}
	
	}
