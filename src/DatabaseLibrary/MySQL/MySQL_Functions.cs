using DatabaseLibrary.Dal;

namespace DatabaseLibrary.MySQL {

	/// <summary>
	/// Implementierungsklasse für MySQL und MariaDB.
	/// </summary>
	/// <remarks>
	/// The expressions are built on each call: the cache fields of Functions are shared with
	/// PostgreSQL_Functions, and both servers can be used in one process.
	/// </remarks>
	public class MySQL_Functions : Functions {

		public MySQL_Functions() {}

		public override Expression DateAndTime {
			get { return new ComplexExpression("NOW()"); }
		}

		public override Expression Date {
			get { return new ComplexExpression("CURDATE()"); }
		}

		public override Expression Time {
			get { return new ComplexExpression("CURTIME()"); }
		}

		public override Expression SQL_Cache {
			get { return new ComplexExpression("SQL_CACHE"); }
		}

		/// <summary>
		/// LIKE compares without regard to case in MySQL's default collations; LIKE BINARY compares bytes.
		/// </summary>
		public override Expression Like_CI {
			get { return new ComplexExpression("LIKE"); }
		}

		public override Expression Like_CS {
			get { return new ComplexExpression("LIKE BINARY"); }
		}

		/// <summary>
		/// E.g. Day_Add("NOW()", DTInterval.Day, 3) gives "DATE_ADD(NOW(), INTERVAL 3 DAY)".
		/// </summary>
		public override Expression Day_Add(string BaseDateExpr, DTInterval Interval, int Value) {
			return new ComplexExpression(string.Format("DATE_ADD({0}, INTERVAL {1} {2})",
				BaseDateExpr, Value, Interval.ToString().ToUpper()));
		}

		public override Expression AddTime(string DateExpr, string TimeExpr) {
			return new ComplexExpression("ADDTIME(" + DateExpr + "," + TimeExpr + ")");
		}
	}
}
