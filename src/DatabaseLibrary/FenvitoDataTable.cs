// PLACEHOLDER: replaced by the FenvitoDataTable work.
namespace DatabaseLibrary
{
    public class FenvitoDataTable
    {
        public System.Collections.ArrayList table;
        public int ref_count;
        public object this[int row, int col] { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        public int GetOrdinal(string name) { throw new System.NotImplementedException(); }
        public void DeleteRow(int row) { throw new System.NotImplementedException(); }
        public bool IsRowModified(int row) { throw new System.NotImplementedException(); }
        public void SetRowUnmodified(int row) { throw new System.NotImplementedException(); }
        public bool IsNew(int row) { throw new System.NotImplementedException(); }
        public int FieldCount { get { throw new System.NotImplementedException(); } }
        public int AuxFieldCount { get { throw new System.NotImplementedException(); } }
        public int RowCount { get { throw new System.NotImplementedException(); } }
    }
}
