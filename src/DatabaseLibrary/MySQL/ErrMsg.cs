/*
 * German-language error message texts for the MySQL layer, kept as compile-time constants in a
 * class with no access modifier, so it is internal to this assembly.
 */
namespace DatabaseLibrary.MySQL {
		class ErrMsg {
			public const string ERROR="Allgemeiner Fehler.";
			public const string OP_NOT_SUPPORTED="Diese Operation wird noch nicht unterstützt.";
			public const string TYPE_NOT_SUPPORTED="Dieser Datentyp wird noch nicht unterstützt.";
			public const string NOT_CONNECTED="Keine Verbindung zur Datenbank.";
			public const string WRONG_QUERY="Fehlerhafte Anfrage.";
			public const string WRONG_INDEX="Falscher Index.";
			/// <summary>
			/// WRONG_TYPE has the same text as TYPE_NOT_SUPPORTED, so either constant shows users
			/// an identical message.
			/// </summary>
			public const string WRONG_TYPE="Dieser Datentyp wird noch nicht unterstützt.";
			public const string NONQUERY_ERROR="nonquery liefert Ergebnisszeilen.";
			public const string USE_OVERRIDE="Diese Methode/Eigenschaft muß überschrieben werden!";
			public const string TIME_OUT="Zeitüberschreitung.";
		}
}
