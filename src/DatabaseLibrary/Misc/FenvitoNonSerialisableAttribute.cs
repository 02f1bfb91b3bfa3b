/*
 * Marker attribute, allowed only on properties and fields, that carries no data.
 */
using System;

namespace DatabaseLibrary.Misc
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class FenvitoNonSerialisableAttribute : Attribute
    {
        public FenvitoNonSerialisableAttribute() { }
    }
}
