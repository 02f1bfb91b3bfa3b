// ADO.NET als Erweiterung zu den .NET Framework Datenbankobjekten
//
// Mit diesem Modul kann man von einem IDataReader erben
// und sich damit dessen Methoden aneignen
// und zusätzlich noch eigene hinzufügen


#region using ...
using System.Data;
using System.Collections;
#endregion

namespace WindowsControlLibrary
{
	/// <summary>
	/// auch von IDataReader sind die anderen .Net DB-Reader
	/// erben... somit sind diese Methoden dort auch verfügbar..
	/// </summary>
    public class DataReaderEx: DatabaseLibrary.DataRecordEx, IDataReaderEx
    {
        #region Membervariablen
        internal IDataReader dr;
        private bool bCache;
        #endregion

        #region Konstruktoren, Destruktoren
        /// <summary>
        /// Ein kompletter Datenreader mit Cache
        /// </summary>
        /// <param name="DataReader">Datenreaderobjekt der Datenbankschnittstelle</param>
        public DataReaderEx(IDataReader DataReader) : this(DataReader, true)
        {
        }

        /// <summary>
        /// Ein kompletter Datenreader
        /// </summary>
        /// <param name="DataReader">Datenreaderobjekt der Datenbankschnittstelle</param>
		public DataReaderEx(IDataReader DataReader, bool bCache)
		{
			// With caching, every row and the column names are copied here and the wrapped reader
			// is disposed by the using block; cached reads never touch it again.
			dr = DataReader;
            this.bCache = bCache;
            if (bCache)
            {
                using (dr)
                {
                    fieldcount = dr.FieldCount;
                    names = new string[fieldcount];
                    for (int i = 0; i < fieldcount; i++)
                        names[i] = dr.GetName(i);

                    while (dr.Read())
                    {
                        // A fresh array per row is needed because list keeps the reference;
                        // reusing one would leave every entry equal to the last row.
                        object[] row = new object[fieldcount];
                        dr.GetValues(row);
                        list.Add(row);
                    }
                }
            }
		}
        #endregion

		#region Properties
		/// <summary>
		/// liefert für den Transaktionsbetrieb
		/// den DataReader
		/// </summary>
		public IDataReader DataReader
		{
			get{return(dr);}
			set{dr = value;}
		}
		#endregion

        #region Methoden überschrieben

        public override int GetOrdinal(string name)
        {
            if (!bCache)
                return dr.GetOrdinal(name);
            return base.GetOrdinal(name);
        }

        public override int TryGetOrdinal(string name)
        {
            // Returns -1 instead of throwing when the name is not found.
            if (dr is IDataReaderEx) return ((IDataReaderEx)dr).TryGetOrdinal(name);

            try { return GetOrdinal(name); } catch { return -1; }
        }

        public override string GetName(int i)
        {
            if (!bCache)
                return dr.GetName(i);
            return names[i];
        }

        IList list = new ArrayList();
        /// <summary>
        /// Starts before the first row so the first Read moves to row 0.
        /// </summary>
        int index = -1;

        private int fieldcount = -1;
        private string[] names;
        public override int FieldCount
        {
            get
            {
                if (!bCache)
                    return dr.FieldCount;
                else
                    return fieldcount;
            }
        }

        public override object this[string name]
        {
            get 
            {
                if (!bCache)
                    return dr[name];
                else
                    return this[GetOrdinal(name)];
            }
        }
        public override object this[int i]
        {
            get
            {
                if (!bCache)
                    return dr[i];
                else
                {
                    // Valid only after a Read that returned true; otherwise index lies outside
                    // list and the lookup throws.
                    object[] row = (object[])list[index];
                    return row[i];
                }
            }
        }
        #endregion

		#region Methoden von IDataReader erben
		public void Close()
		{
			dr.Close();
		}
		
		public int Depth
		{
			get{return(dr.Depth);}
		}

		public bool IsClosed
		{
			get{return(dr.IsClosed);}
		}

		public int RecordsAffected
		{
			get{return(dr.RecordsAffected);}
		}

		public void Dispose()
		{
			dr.Dispose();
		}

		public DataTable GetSchemaTable()
		{
			return(dr.GetSchemaTable());
		}

		public bool NextResult()
		{
			return(dr.NextResult());
		}

		/// <summary>
		/// In cache mode, with two rows Read returns true, true, then false.
		/// </summary>
		public bool Read()
		{
            if (!bCache)
                return(dr.Read());
            else
                return ++index < list.Count;
        }
        #endregion

        // Erweiterungen
        public int Rows
        {
            // Stays 0 without caching, since list is filled only by the constructor.
            get { return list.Count; }
        }
	}// class DataReaderEx
}// namespace WindowsControlLibrary
