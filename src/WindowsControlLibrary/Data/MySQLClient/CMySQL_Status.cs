namespace WindowsControlLibrary.Data.MySQLClient {
	/// <summary>
	/// Verschiedene MySQL_Feldstatus
	/// </summary>
	internal enum CMySQL_Status {
		/// <summary>
		/// Values are fixed explicitly as 0, 1 and 2.
		/// </summary>
		MYSQL_STATUS_READY       = 0,
		MYSQL_STATUS_GET_RESULT  = 1,
		MYSQL_STATUS_USE_RESULT  = 2
	} // enum

}
