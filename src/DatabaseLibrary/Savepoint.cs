using System;

namespace DatabaseLibrary {

  /// <summary>
  /// instance of a save point
  /// </summary>
  public class Savepoint {

    private readonly string name;
    
    public Savepoint(int TransactionNumber) {
      // The name is a GUID in "N" form (32 hex digits, no dashes), so nested savepoints never
      // collide and the name needs no quoting in SQL.
      name = "SP_" + Guid.NewGuid().ToString("N");
      this.TransactionNumber = TransactionNumber;
    }
    public string Name { get { return name; } }

    public int TransactionLevel;

    public readonly int TransactionNumber;
    
  }// class

}// namespace
