using System.Collections;

namespace DatabaseLibrary
{
  /// <summary>
  /// FenvitoDataTable Enumerator class
  /// </summary>
  public class ZDT_Enumerator : IEnumerator
  {
    /// <summary>
    /// Table that used by enumerator
    /// </summary>

    protected FenvitoDataTable zdt;
    /// <summary>
    /// Snapshot of the table's ref_count; any later change makes MoveNext and Reset throw, like the
    /// framework's collection versioning.
    /// </summary>
    readonly int counter_ref;
    int cursor = -1;
    /// <summary>
    /// Our enumerator constructor. Only requests link to the table which we enumerate through.
    /// </summary>
    public ZDT_Enumerator(FenvitoDataTable ZDT)
    {
      this.zdt = ZDT;
      // The table must not be null; ref_count is read right away.
      counter_ref = ZDT.ref_count;
    }

    ///<returns>Returns FenvitoDataRow</returns>
    public virtual object Current
    {
      get
      {
              if (cursor == -1)
        {
                  throw new System.InvalidOperationException();
              }
        // Each call wraps the current table row in a new FenvitoDataRow.
        return new FenvitoDataRow(zdt, zdt.table[cursor]);
      }
    }

        public bool MoveNext()
        {
            // Calling MoveNext again after it has returned false throws instead of returning false
            // again.
            if (this.counter_ref != zdt.ref_count || this.cursor >= this.zdt.RowCount)
        {
                throw new System.InvalidOperationException();
            }
            this.cursor += 1;

            // The cursor stops at RowCount, which marks the end, so Current there would index past
            // the last row.
            return this.cursor != this.zdt.RowCount;
        }

        public void Reset()
        {
            // Reset needs the same unchanged ref_count; it does not take a new snapshot.
            if (this.counter_ref != zdt.ref_count)
        {
                throw new System.InvalidOperationException();
            }

            this.cursor = -1;
        }

    }

  /// <summary>
  /// Enumerator that indirectly used by default foreach statement.
  /// Returns value of the column that stored in ObjektIndex property of the row.
  /// </summary>
  public class FenvitoEnumerator : ZDT_Enumerator
  {
    /// <summary>
    /// Our enumerator constructor. Only requests link to the table which we enumerate through.
    /// </summary>
    public FenvitoEnumerator(FenvitoDataTable ZDT)
      : base(ZDT)
    {
    }
    ///<returns>Returns Value that store in FenvitoDataRow's property ObjektIndex.</returns>

    public override object Current
    {
      get
      {
        FenvitoDataRow row = (FenvitoDataRow)base.Current;
        // Returns the column chosen by the row's ObjektIndex, not the row itself.
        return row[row.ObjektIndex];
      }
    }

  }
}
