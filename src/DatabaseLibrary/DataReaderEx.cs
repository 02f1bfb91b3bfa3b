using System.Collections;
using System.Data;

namespace DatabaseLibrary {
	/// <summary>
	/// Extends the System.Data.IDataReader interface by providing an integer value based indexer as well as the possibility to work with fully cached data.
	/// Use DataReaderEx instead of IDataReader to have more functionality at hand.
	/// </summary>
	public class DataReaderEx : DataRecordEx, IDataReaderEx {

		/// <summary>
		/// Defines the minimum capacity that an ArrayList should use when not limited by MaxCapacity.
		/// The fall back size of an unbounded ArrayList is set to MinCapacity.
		/// </summary>
		/// <remarks>
		/// The minimum should be that low, that the last grow operation would not shorten more memory to be gained than does the copy operation take time
		/// </remarks>
		private static int minCap = 100; // min 50, sonst AR immer zu kompakt

        #region internals

		internal IDataReader dr;
		private bool bCache;

        #endregion



        /// <summary>
		/// Public constructor extending an IDataReader using a copy in memory
		/// </summary>
		/// <param name="DataReader">IDataReader to extend</param>
		public DataReaderEx(IDataReader DataReader) : this (DataReader, true) {
		}		

        #region readonly caching

        /// <summary>
        /// Holds one object[] per row when caching; stays empty otherwise, so Rows is then 0.
        /// </summary>
        private ArrayList list = new ArrayList(minCap);

		private int fieldcount = -1;
		private string[] names;
		private int index = -1;

		
        /// <summary>
        /// With bCache true, all rows and the column names are read into memory and the wrapped
        /// reader is disposed here, even if reading throws. After that, FieldCount, Read, the
        /// indexers, GetOrdinal, GetName and Rows work from the cache; the other members that
        /// forward to dr act on a disposed reader.
        /// </summary>
        public DataReaderEx(IDataReader DataReader, bool bCache) {

            // Setze den DataReader der zu gekapselt wird
            dr = DataReader;
            this.bCache = bCache;

            if (this.bCache) {
                try {
                    int cap = minCap;
                    object[] oarr;
                    // Taken before the loop because the reader is disposed afterwards.
                    fieldcount = dr.FieldCount;
                    names = new string[fieldcount];
                    for (int i = 0; i < fieldcount; i++)
                        names[i] = dr.GetName(i);

                    while (dr.Read()) {
                        oarr = new object[fieldcount];
                        // A fresh array per row is required; reusing one would make every cached
                        // row alias the last one read.
                        dr.GetValues(oarr);
                        list.Add(oarr);

                        // Only grow list mimimum count times...
                        if (--cap == 0) {
                            list.Capacity += minCap;
                            cap = minCap;
                        }
                    }
                    list.TrimToSize();
                } finally {
                    if (dr != null)
                        dr.Dispose();
                }
            }
        }
        #endregion


        /// <summary>
        /// Public property providing the DataReader to be encapsulated
        /// </summary>
        public IDataReader DataReader {
			get {return dr;}
			set {dr = value;}
		}		
		

		public override int GetOrdinal(string name) {
			if (!bCache)
				return dr.GetOrdinal(name);
			return base.GetOrdinal(name);
		}	
			

        public override int TryGetOrdinal(string name)
        {
            // Falls back to catching the exception, because plain IDataReader has no non-throwing
            // lookup; -1 means not found.
            if (dr is IDataReaderEx)
                return (dr as IDataReaderEx).TryGetOrdinal(name);
            else
                try {
                    return GetOrdinal(name);
                } catch {
                    return -1;
                }
        }

        public override string GetName(int i) {
			if (!bCache)
				return dr.GetName(i);
			return names[i];
		}
		
		public override int FieldCount {
			get {
				if (!bCache)
					return dr.FieldCount;
				else
					return fieldcount;
			}
		}

        public override object this[string name]
        {
			get { 
				if (!bCache)
					return dr[name];
				else
					return this[GetOrdinal(name)];
			}
		}

		public override object this[int i] {
			get { 
				if (!bCache)
					return dr[i];
				else
					return ((object[])list[index])[i];
			}
		}
		
		public void Close() {
			dr.Close();
		}
		
		public int Depth {
			get {return dr.Depth;}
		}
		
		public bool IsClosed {
			get {return dr.IsClosed;}
		}
		
		public int RecordsAffected {
			get {return dr.RecordsAffected;}
		}

		public void Dispose() {
			dr.Dispose(); 
		}
		
		public DataTable GetSchemaTable() {
			return dr.GetSchemaTable();
		}

		public bool NextResult() {
			return dr.NextResult();
		}

		public bool Read() {
			if (!bCache)
				return dr.Read();
			else
				return ++index < list.Count;
		}
		
		public int Rows {
			get {return list.Count;}
		}		
	}
}
