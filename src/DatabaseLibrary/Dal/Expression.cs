/*
 * Builds SQL condition and arithmetic text by overloading C# operators, so an expression such as
 * (a + b) * c == 5 yields a new ComplexExpression holding combined text instead of evaluating
 * anything. Subclasses supply only ExpressionString; every operator reads that text from its
 * operands and joins it with the SQL operator. When the right side is a plain object, its value is
 * first turned into SQL text by DbTools.ValueToDBValue. Each call returns a new expression and
 * only reads its operands, so partial expressions can be reused in several conditions.
 */
namespace DatabaseLibrary.Dal
{
    using System.Collections.Generic;

    /// <summary>
    /// Base of SQL expressions built with operators
    /// </summary>
    public abstract class Expression
    {
        /// <summary>
        /// SQL text of expression
        /// </summary>
        public abstract string ExpressionString { get; }

        /// <summary>
        /// Convert expression to value
        /// </summary>
        public DBValue ExpressionValue { get { return new DBValue(ExpressionString); } }

        /// <summary>
        /// The operator goes between the two texts with no added parentheses. For example, a with
        /// text "x" and b with text "y" give "x=y" for ==. The arithmetic operators wrap their
        /// result instead, so "(x+y)" keeps its grouping inside a product or a difference.
        /// </summary>
        private static Expression GenerateBinaryExpression(string op, Expression a, Expression b)
        {
            return new ComplexExpression(a.ExpressionString + op + b.ExpressionString);
        }

        /// <summary>
        /// The right operand is not an Expression, so its text comes from DbTools.ValueToDBValue
        /// rather than ExpressionString; this is what lets a column be compared with a literal, as
        /// in col == 5.
        /// </summary>
        private static Expression GenerateBinaryExpression(string op, Expression a, object b)
        {
            return new ComplexExpression(a.ExpressionString + op + DbTools.ValueToDBValue(b));
        }

        /// <summary>
        /// Generate IN expression
        /// </summary>
        /// <param name="values">Expression return value if value in this array</param>
        public static Expression In(params object[] values)
        {
            // A null or empty list gives an expression with empty text rather than "IN" with an
            // empty tuple.
            if (values == null || values.Length == 0)
                return new ComplexExpression("");

            // An array of object already implements IList<object>, so the cast succeeds for any
            // array passed here; "IN" is joined directly to the tuple text with no space.
            return new ComplexExpression("IN" + DbTools.Tuple2String<object>((IList<object>)values));
        }

        public static Expression Between(Expression a, Expression b)
        {
            // Only one operand follows BETWEEN, so both bounds must come from b's text; for
            // example Between(col, lo & hi) gives "col BETWEEN lo AND hi".
            return GenerateBinaryExpression(" BETWEEN ", a, b);
        }

        public static Expression Between(Expression a, object b)
        {
            return GenerateBinaryExpression(" BETWEEN ", a, b);
        }

        public static Expression operator +(Expression a, Expression b)
        {
            // With texts "x", "y" and "z", (x + y) * z gives "((x+y)*z)", so the nesting of the C#
            // code carries over to the SQL.
            return new ComplexExpression('(' + a.ExpressionString + "+" + b.ExpressionString + ')');
        }

        public static Expression operator -(Expression a, Expression b)
        {
            return new ComplexExpression('(' + a.ExpressionString + "-" + b.ExpressionString + ')');
        }

        public static Expression operator *(Expression a, Expression b)
        {
            return new ComplexExpression('(' + a.ExpressionString + "*" + b.ExpressionString + ')');
        }

        public static Expression operator /(Expression a, Expression b)
        {
            return new ComplexExpression('(' + a.ExpressionString + "/" + b.ExpressionString + ')');
        }

        public static Expression operator ==(Expression a, Expression b)
        {
            return GenerateBinaryExpression("=", a, b);
        }

        public static Expression operator !=(Expression a, Expression b)
        {
            return GenerateBinaryExpression("!=", a, b);
        }

        public static Expression operator <(Expression a, Expression b)
        {
            return GenerateBinaryExpression("<", a, b);
        }

        public static Expression operator >(Expression a, Expression b)
        {
            return GenerateBinaryExpression(">", a, b);
        }

        public static Expression operator <=(Expression a, Expression b)
        {
            return GenerateBinaryExpression("<=", a, b);
        }

        public static Expression operator >=(Expression a, Expression b)
        {
            return GenerateBinaryExpression(">=", a, b);
        }

        public static Expression operator &(Expression a, Expression b)
        {
            // Unlike OR, the result is not wrapped. With p & (q | r) the text is "p AND (q OR r)",
            // and with (p & q) | r it is "(p AND q OR r)", which SQL groups with AND first.
            return new ComplexExpression(a.ExpressionString + " AND " + b.ExpressionString);
        }

        public static Expression operator |(Expression a, Expression b)
        {
            return new ComplexExpression('(' + a.ExpressionString + " OR " + b.ExpressionString + ')');
        }

        public static Expression operator !(Expression a)
        {
            // The operand is always wrapped, so !(p & q) gives "NOT(p AND q)" and negates the
            // whole conjunction.
            return new ComplexExpression("NOT(" + a.ExpressionString + ')');
        }

        public static Expression operator ==(Expression a, object b)
        {
            return GenerateBinaryExpression("=", a, b);
        }

        public static Expression operator !=(Expression a, object b)
        {
            return GenerateBinaryExpression("!=", a, b);
        }

        public static Expression operator <(Expression a, object b)
        {
            return GenerateBinaryExpression("<", a, b);
        }

        public static Expression operator >(Expression a, object b)
        {
            return GenerateBinaryExpression(">", a, b);
        }

        public static Expression operator <=(Expression a, object b)
        {
            return GenerateBinaryExpression("<=", a, b);
        }

        public static Expression operator >=(Expression a, object b)
        {
            return GenerateBinaryExpression(">=", a, b);
        }

        public override bool Equals(object obj)
        {
            // Because == and != are overloaded to build SQL text instead of comparing, these
            // overrides are what give Equals the inherited reference comparison.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
