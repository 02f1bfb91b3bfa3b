using System.Data;

namespace WindowsControlLibrary
{
	/// <summary>
	/// Dieses Interface definiert die Erweiterungen, die unsere DataReaders 
	/// implementieren müssen.
	/// </summary>
	public interface IDataReaderEx : IDataReader, DatabaseLibrary.IDataRecordEx
	{
		/// <summary>
		/// Row count of the result, in addition to the standard reader members.
		/// </summary>
		int Rows {
			get; 
		}
	}
}
