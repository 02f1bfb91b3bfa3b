/*
 * Supplies PostgreSQL SQL fragments for the shared query building: current date and time,
 * case-sensitive and case-insensitive LIKE, date arithmetic and row paging. The fixed fragments
 * are built lazily into fields inherited from Functions, and every later read returns that same
 * instance. Day_Add and Limit build new text from their arguments on each call.
 */
using DatabaseLibrary.Dal;

namespace DatabaseLibrary.PostgreSQL {
	
	/// <summary>
	/// Implementierungsklasse für PostgreSQL.
	/// </summary>
	public class PostgreSQL_Functions : Functions {

		public PostgreSQL_Functions() {}

        #region Functions

        public override Expression DateAndTime
        {
            get
            {
                // Created on first access only; ReferenceEquals tests for null without going
                // through any == overload on Expression.
                if (ReferenceEquals(now, null))
                {
                    return now = new ComplexExpression("LOCALTIMESTAMP(0)");
                }
                return now;
            }
        }

        public override Expression Date
        {
            get
            {
                if (ReferenceEquals(date, null))
                {
                    return date = new ComplexExpression("CURRENT_DATE");
                }
                return date;
            }
        }

        public override Expression Time
        {
            get
            {
                if (ReferenceEquals(time, null))
                {
                    return time = new ComplexExpression("LOCALTIME(0)");
                }
                return time;
            }
        }

        public override Expression SQL_Cache
        {
            get
            {
                if (ReferenceEquals(sqlCache, null))
                {
                    return sqlCache = new ComplexExpression("");
                }
                return sqlCache;
            }
        }

        public override Expression Day_Add(string DateTimeExpr, DTInterval Interval, int Value)
        {
            // The expression is cast to timestamp, and the enum member's name is written after the
            // count, so Value 3 gives interval '3 ' followed by that name. An Interval that is not
            // a defined member gets a null name from Enum.GetName, and only the count remains.
            return new ComplexExpression(string.Format("(select {0}::timestamp + interval '{1} {2}')",
                DateTimeExpr, Value, System.Enum.GetName(typeof(DTInterval), Interval)));
        }

        public override Expression AddTime(string DateExpr, string TimeExpr)
        {
            throw new System.NotImplementedException("TODO: Methode: AddTime");
        }

        public override string Limit(int limit, int offset)
        {
            // Offset 0 leaves out the clause, so Limit(10, 0) gives "limit 10" and Limit(10, 20)
            // gives "limit 10 offset 20". Any other offset, negative included, is written as it
            // is.
            if (offset == 0)
            {
                return "limit " + limit;
            }
            else
            {
                return "limit " + limit + " offset " + offset;
            }
        }


        #endregion
    
        #region Case insensitive: ILIKE

        public override Expression Like_CI
        {
            get
            {
                if (ReferenceEquals(likeCI, null))
                {
                    return likeCI = new ComplexExpression("ILIKE");
                }
                return likeCI;
            }
        }

        public override Expression Like_CS
        {
            get
            {
                if (ReferenceEquals(likeCS, null))
                {
                    return likeCS = new ComplexExpression("LIKE");
                }
                return likeCS;
            }
        }

	    #endregion

    }
}
