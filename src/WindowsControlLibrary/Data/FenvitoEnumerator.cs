/*
 * Enumerates a FenvitoDataTable, returning each row's value at its ObjektIndex column instead of
 * the row wrapper.
 */
namespace WindowsControlLibrary.Data {
	public class FenvitoEnumerator : ZDT_Enumerator {
		public FenvitoEnumerator(DatabaseLibrary.FenvitoDataTable zdt)
			: base(zdt) {
		}
		public override object Current {
			get {
				DatabaseLibrary.FenvitoDataRow row=(DatabaseLibrary.FenvitoDataRow)base.Current;
				return row[row.ObjektIndex];
			}
		}
	}
}
