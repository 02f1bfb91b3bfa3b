namespace WindowsControlLibrary.Data {
	public class FenvitoEnumerator : ZDT_Enumerator {
		public FenvitoEnumerator(FenvitoDataTable zdt)
			: base(zdt) {
		}
		/// <summary>
		/// Yields the value in the row's ObjektIndex column, not the row itself.
		/// </summary>
		public override object Current {
			get {
				FenvitoDataRow row=(FenvitoDataRow)base.Current;
				return row[row.ObjektIndex];
			}
		}
	}
}
