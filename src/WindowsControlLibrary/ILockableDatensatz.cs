namespace WindowsControlLibrary {
	/// <summary>
	/// Datensätze, die Sperrbar sein wollen, müssen dieses Interface implementieren
	/// </summary>
	public interface ILockableDatensatz : IDatensatz, IDatabaseRow  {

		/// <summary>
		/// QueryEditmode reports by its result whether the edit mode could be entered;
		/// LeaveEditmode ends it.
		/// </summary>
		bool QueryEditmode();
		void LeaveEditmode();

		bool Editiermodus {
			get;
		}

	}

}
