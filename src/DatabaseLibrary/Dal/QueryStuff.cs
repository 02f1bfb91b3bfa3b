/*
 * Enums for date and time interval units and for sort direction.
 */
namespace DatabaseLibrary.Dal {
    public enum DTInterval { Second, Minute, Hour, Day, Month, Year };
    public enum SortOrder { Ascending = 0, Descending = 1 };
}
