namespace WindowsControlLibrary
{
	/// <summary>
	/// Dieses Interface muss von allen DB Objekten implementiert werden.
	/// </summary>
	public interface IDatabaseRow
	{
		/// <summary>
		/// ID is excluded from serialisation by the attribute.
		/// </summary>
		[FenvitoNonSerialisable]
		int ID { get; }
	}

	public interface IDatensatz : IDatabaseRow
	{
		void Save();
		void Delete();
		void Reject();

		void SetModified();

		[FenvitoNonSerialisable]
		bool Modified {
			get;
		}

		[FenvitoNonSerialisable]
		bool IsNew {
			get;
		}
	}
}
