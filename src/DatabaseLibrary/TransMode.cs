/*
 * Three transaction modes, implicitly numbered 0 to 2.
 */
namespace DatabaseLibrary {
	public enum TransMode {
		Init,
		Encap,
		None
	}
}
