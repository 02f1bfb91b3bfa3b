namespace WindowsControlLibrary.Data
{	
	/// <summary>
	/// Init means a transaction still has to be started, Encap means one is already running, None
	/// means transactions are not used.
	/// </summary>
	public enum TransMode
	{
		// Für neue Connections: Transakation muss erst begonnen werden.
		Init, 

		// Für Changes: Transaktion ist schon gestartet
		Encap,

		// Inaktiv
		None
	} 

	
}
