using System;

namespace WindowsControlLibrary.Data.MySQLClient {

	/// <summary>
	/// enum field_types: <br></br>
	/// <br></br>
	///FT_DECIMAL = 0, define FT_TINY 1, define FT_SHORT 2, define FT_LONG 3, define FT_FLOAT 4, define FT_DOUBLE 5, define FT_NULL 6, define FT_TIMESTAMP 
	///7, define FT_LONGLONG 8, define FT_INT24 9, define FT_DATE 10, define FT_TIME 11, define FT_DATETIME 12, define FT_YEAR 13, define FT_NEWDATE 14, define FT_VARCHAR 15, define FT_BIT 16, define FT_NEWDECIMAL 246, define FT_ENUM 247, define FT_SET 248, define FT_TINY_BLOB 249, define FT_MEDIUM_BLOB 250, define FT_LONG_BLOB 251, define FT_BLOB 252, define FT_VAR_STRING 253, define FT_STRING 254, define FT_GEOMETRY 255 define 
	///<br></br>
	/// <br></br>
	/// Some notes:
	/// Some of the information in .../include/mysql_com.h was not in the source
	/// Some of the comments are guesses.
	/// The version is of the CVS records at www.mysql.com- a skeleton outline.
	/// Any constants which use C notation have been changed to C# notation.
	/// Underscores were added to names to make them conform to C# standards.
	/// In some cases the value of the summation of two constants was changed to have the result in the name.
	/// Values are hex as shown or decimal equivalent
	/// <br></br>
	/// <br></br>
	/// In July 2003-<br></br>
	/// Under 'MySQL AB,' <a href="http://www.mysql.com/doc/en/Server-API_functions.html">MySQL C API 
	/// documentation</a>,
	/// does not specify the data-type of int.<br></br>
	/// MySQL data-types are documented at <a href="http://www.mysql.com/doc/en/Column_types.html">Column 
	/// Types</a>,
	/// The relation of MySQL to DataReader object types is documented at 
	/// <a href="http://www.mysql.com/doc/en/Connector-Net-Reference-Type-Conversion.html">Type Conversion in Connector/Net"</a>,
	/// </summary>
	internal enum CField_Types
	{
		/// <summary>
		/// FT_DECIMAL
		/// </summary>
		FT_DECIMAL,
		/// <summary>
		/// FT_TINY
		/// </summary>
		FT_TINY,
		/// <summary>
		/// FT_SHORT
		/// </summary>
		FT_SHORT,
		/// <summary>
		/// FT_LONG
		/// </summary>
		FT_LONG,
		/// <summary>
		/// FT_FLOAT
		/// </summary>
		FT_FLOAT,
		/// <summary>
		/// FT_DOUBLE
		/// </summary>
		FT_DOUBLE,
		/// <summary>
		/// FT_NULL
		/// </summary>
		FT_NULL,
		/// <summary>
		/// FT_TIMESTAMP
		/// </summary>
		FT_TIMESTAMP,
		/// <summary>
		/// FT_LONGLONG
		/// </summary>
		FT_LONGLONG,
		/// <summary>
		/// FT_INT24
		/// </summary>
		FT_INT24,
		/// <summary>
		/// FT_DATE
		/// </summary>
		FT_DATE,
		/// <summary>
		/// FT_TIME
		/// </summary>
		FT_TIME,
		/// <summary>
		/// FT_DATETIME
		/// </summary>
		FT_DATETIME,
		/// <summary>
		/// FT_YEAR
		/// </summary>
		FT_YEAR,
		/// <summary>
		/// FT_NEWDATE
		/// </summary>
		FT_NEWDATE,
		/// <summary>
		/// FT_VARCHAR
		/// </summary>
		FT_VARCHAR,
		/// <summary>
		/// FT_BIT
		/// </summary>
		FT_BIT,
		/// <summary>
		/// FT_NEWDECIMAL
		/// </summary>
		FT_NEWDECIMAL = 246,
		/// <summary>
		/// FT_ENUM
		/// </summary>
		FT_ENUM = 247,
		/// <summary>
		/// FT_SET
		/// </summary>
		FT_SET = 248,
		/// <summary>
		/// FT_TINY_BLOB
		/// </summary>
		FT_TINY_BLOB = 249,
		/// <summary>
		/// FT_MEDIUM_BLOB
		/// </summary>
		FT_MEDIUM_BLOB = 250,
		/// <summary>
		/// FT_LONG_BLOB
		/// </summary>
		FT_LONG_BLOB = 251,
		/// <summary>
		/// FT_BLOB
		/// </summary>
		FT_BLOB = 252,
		/// <summary>
		/// FT_VAR_STRING
		/// </summary>
		FT_VAR_STRING = 253,
		/// <summary>
		/// FT_STRING
		/// </summary>
		FT_STRING = 254,
		/// <summary>
		/// FT_GEOMETRY
		/// </summary>
		FT_GEOMETRY = 255
	} // enum

}
