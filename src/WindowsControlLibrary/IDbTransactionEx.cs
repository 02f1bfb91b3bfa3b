using System.Data;

namespace WindowsControlLibrary
{
	/// <summary>
	/// Datenbank unabhängige Schnittstelle für Datenbanktransaktionen mit
	/// ein paar Erweiterungen.
	/// Wenn eine Anwendung eine Connection zur Verfügung gestellt bekommt,
	/// dann ist sie gewiss, dass zu jeder Zeit ihrer Ausführung in dieser
	/// Transaktion gearbeitet wird. Sie kann damit auch gewiss sein, dass
	/// der Aufruf verschachtelter Funktionen, nur innerhalb der umgebenden
	/// Transaktion erfolgt. Somit kann die Transaktion nur von der sie 
	/// aufrufenden Anwendung beendet werden. Wird nun eine Connection übergeben,
	/// die keine Transaktion enthält, dann erfordert die Datenbankanwendung dies.
	/// 
	/// </summary>
	public interface IDbTransactionEx : IDbTransaction
	{
		/// <summary>
		/// True while a transaction is open on this object.
		/// </summary>
		bool InTransaction {
			get;
		}

		/// <summary>
		/// Das Transaktionslevel muss insofern nachgehalten werden, da sonst
		/// ein Rollback immer dazu führen würde, dass die Daten wieder gelöscht
		/// werden. Dies würde zu Schwierigkeiten führen, wenn an die Datenbankroutinen
		/// eine Transaktion bereits übergeben wird. Der Aufruf eines Rollback hat dann
		/// immer das Löschen der Transaktion zur Folge. Somit ist ein vernünftiges 
		/// verschachteln der Funktionen unmöglich.
		/// </summary>
		int TransactionLevel {
			// Nesting depth: an inner routine handed an existing transaction must not end it, so a
			// rollback only discards the data when it reaches the outermost level the caller
			// opened.
			get;
		}
	}
}
