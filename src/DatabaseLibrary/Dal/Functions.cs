/*
 * Builds SQL text fragments, each wrapped in a ComplexExpression, by inserting argument expression
 * strings into function calls such as AVG, COUNT, COALESCE and CONCAT, plus MySQL-style LIMIT
 * clauses. Abstract properties leave the case-sensitive and case-insensitive LIKE forms, current
 * date/time and the cache hint to dialect subclasses. The date-arithmetic methods throw unless a
 * subclass overrides them.
 */
using System;
using System.Data.Odbc;

namespace DatabaseLibrary.Dal
{
	public abstract class Functions
	{ 
		#region Attributte

		/// <summary>
		/// Static, so these fields are shared by every subclass rather than held per instance.
		/// </summary>
		protected static ComplexExpression now;
		protected static ComplexExpression date;
		protected static ComplexExpression time;

		protected static ComplexExpression likeCI;
		protected static ComplexExpression likeCS;
		protected static ComplexExpression sqlCache;

		#endregion
		#region Public Function
		public virtual Expression Avg(Expression arg) {
			return new ComplexExpression("AVG(" + arg.ExpressionString + ")");
		}

		public virtual Expression Min(Expression arg) {
			return new ComplexExpression("MIN(" + arg.ExpressionString + ")");
		}

		public virtual Expression Max(Expression arg) {
			return new ComplexExpression("MAX(" + arg.ExpressionString + ")");
		}

		/// <summary>
		/// Passes "*" through the one-argument overload, yielding "COUNT(*)".
		/// </summary>
		public virtual Expression Count() {
			return Count(new ComplexExpression("*"));
		}

		public virtual Expression Count(Expression arg) {
			return new ComplexExpression("COUNT(" + arg.ExpressionString + ")");
		}

		public virtual Expression Sum(Expression arg) {
			return new ComplexExpression("SUM(" + arg.ExpressionString + ")");
		}

		public virtual Expression IsNull(Expression arg) {
			// Yields the predicate "x IS NULL", not a value-returning function.
			return new ComplexExpression(arg.ExpressionString + " IS NULL");
		}

		public virtual Expression Coalesce(params Expression[] val) {
			// A null or empty argument list gives an empty expression instead of "COALESCE()".
			if (val == null || val.Length == 0)
				return new ComplexExpression("");

			System.Text.StringBuilder str = new System.Text.StringBuilder("COALESCE(");
			foreach (Expression e in val)
				str.Append(e.ExpressionString).Append(',');
            // Overwrites the trailing comma, so Coalesce(a, b) becomes "COALESCE(a,b)".
            str[str.Length - 1] = ')';
			return new ComplexExpression(str.ToString());
		}

		public virtual string Limit(int limit, int offset) {
			string result = "LIMIT " + limit;
			// MySQL reads "LIMIT a,b" as offset a, count b, so Limit(10, 20) gives "LIMIT 20,10".
			// An offset of zero leaves the offset part out, so Limit(10) gives "LIMIT 10".
			if (offset != 0)
				return "LIMIT " + offset + ',' + limit;
			else return result;
		}

		public virtual string Limit(int limit) {
			return Limit(limit, 0);
		}

		public virtual Expression Concat(params object[] args) {
			string concat = "";
			foreach (object val in args)
			{
				// Expressions are inserted as-is; any other value is escaped with DbTools.Escape
				// and wrapped in double quotes, so Concat(col, 5) gives CONCAT(col,"5") if
				// escaping leaves "5" unchanged.
				if (val is Expression)
					concat += (val as Expression).ExpressionString;
				else concat += '"' + DbTools.Escape(val.ToString()) + '"';
				concat += ',';
			}
			// Drops the final separator; with no arguments the result is "CONCAT()".
			concat = concat.TrimEnd(',');
			return new ComplexExpression("CONCAT(" + concat + ')');
		}

		public virtual Expression Trim(Expression arg) {
			return new ComplexExpression("TRIM(" + arg.ExpressionString + ")");
		}
		#endregion
		#region Virtuell
        public abstract Expression Like_CI { get; }
        public abstract Expression Like_CS { get; }
		public abstract Expression DateAndTime { get; }
		public abstract Expression Date { get; }
		public abstract Expression Time { get; }
		public abstract Expression SQL_Cache { get; }
        /// <summary>
        /// The base version always throws, so each dialect must override it.
        /// </summary>
        public virtual Expression Day_Add(string BaseDateExpr, DTInterval Interval, int Value) {
            throw new NotImplementedException("Methode: Day_Add");
        }

		public virtual Expression Day_Add(DateTime BaseDate, DTInterval Interval, int Value)
		{
			// Turns the DateTime into database text, so subclasses need to override only the
			// string overload.
			return Day_Add(DbTools.ValueToDBValue(BaseDate, OdbcType.DateTime), Interval, Value);
		}

		public virtual Expression AddTime(string DateExpr, string TimeExpr)   {
			throw new NotImplementedException("Methode: AddTime");
		}
		
        #endregion
    }
}
