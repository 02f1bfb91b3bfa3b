using System;

namespace Fenvito.Dal
{

	/// <summary>
	/// diese Enum kann benutzt werden, um <code>Spaltenwerte vorab zu berechnen</code>
	/// </summary>
	public enum DTInterval {
		/// <summary>
		/// Units for interval arithmetic when computing column values in advance.
		/// </summary>
		Second, Minute, Hour, Day, Month, Year
	}

	/// <summary>
	/// Sortierbedingung
	/// </summary>
	public enum SortOrder { 
		/// <summary>
		/// aufsteigend (A-Z)
		/// </summary>
		Ascending, 

		/// <summary>
		/// absteigend (Z-A)
		/// </summary>
		Descending
	}

}
