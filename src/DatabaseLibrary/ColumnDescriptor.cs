/*
 * Holds a column name, its lower-cased copy and a data type name, which is "unknown" when only the
 * name is given.
 */
namespace DatabaseLibrary
{
	public class ColumnDescriptor
	{
		public readonly string lcName;
		public readonly string Name;
		public readonly string DataTypeName;

		public ColumnDescriptor(string name)
		{
			Name = name;
			lcName = Name.ToLower();
			DataTypeName = "unknown";
		}

		public ColumnDescriptor(string name, string dataTypeName)
		{
			Name = name;
			lcName = Name.ToLower();
			DataTypeName = dataTypeName;
		}
	}
}
