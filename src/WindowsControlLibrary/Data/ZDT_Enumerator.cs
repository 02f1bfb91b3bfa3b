/*
 * Walks a FenvitoDataTable's rows by index and wraps each one in a new FenvitoDataRow. It throws
 * once the table's ref_count differs from the value captured at construction.
 */
using System.Collections;

namespace WindowsControlLibrary.Data {
    public class ZDT_Enumerator:IEnumerator {
        protected DatabaseLibrary.FenvitoDataTable zdt;

        private readonly int counter_ref;

        private int cursor=-1;

        public ZDT_Enumerator(DatabaseLibrary.FenvitoDataTable zdt) {
            this.zdt=zdt;

            this.counter_ref=zdt.ref_count;
        }

        public void Reset() {
            if(this.counter_ref!=this.zdt.ref_count)
                throw(new System.InvalidOperationException());
            cursor=-1;
        }

        public virtual object Current {
            get {
                if(cursor==-1)
                    throw(new System.InvalidOperationException());

                return new DatabaseLibrary.FenvitoDataRow(zdt, zdt.table[cursor]);
            }
        }

        public bool MoveNext() {

            // With 2 rows, the calls return true, true, false as cursor goes 0, 1, 2. A fourth
            // call throws because cursor already equals RowCount.
            if(counter_ref!=zdt.ref_count || cursor>= zdt.RowCount)
                throw(new System.InvalidOperationException());

            cursor++;
            if(cursor==zdt.RowCount)
                return(false);
            return(true);
        }
    }
}
