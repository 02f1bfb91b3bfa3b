/*
 * Marker attribute without members, allowed only on fields and properties.
 */
using System;

namespace WindowsControlLibrary {
	[AttributeUsage( AttributeTargets.Field|AttributeTargets.Property )]
	public class FenvitoNonSerialisableAttribute:Attribute {
		public FenvitoNonSerialisableAttribute() {}
	}
}
