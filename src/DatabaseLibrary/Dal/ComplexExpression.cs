namespace DatabaseLibrary.Dal
{
    /// <summary>
    /// Specialized Expression built from a complex SQL string fragment.
    /// </summary>
    public class ComplexExpression : Expression
    {
        private string expressionString;

        ///<summary>
        ///The SQL snippet that implements this expression.
        /// </summary>
        public override string ExpressionString
        {
            get { return expressionString; }
        }

        /// <summary>
        /// Constructor requiring a string containing the SQL snippet.
        /// </summary>
        /// <param name="expressionString">The value for ExpressionString property.</param>
        internal ComplexExpression(string expressionString)
        {
            this.expressionString = expressionString; 
        }
    }

    /// <summary>
    /// Complex expression allowing you to specify a DataMap_column alias, required for the arrangement of DataMap_column order.
    /// </summary>
    public class AliasedExpression : ComplexExpression
    {
        /// <summary>
        /// When no alias is given, it is "Alias" plus a GUID with its hyphens removed. That gives 5
        /// + 32 = 37 letters and digits, and a new value on every call.
        /// </summary>
        private string alias;

        /// <summary>
        /// Constructs an aliased Expression with a specified alias to be passed into a Query.
        /// </summary>
        /// <param name="expression">Expression to generate the needed SQL for.</param>
        /// <param name="alias">Alias for the expressed SQL.</param>
        public AliasedExpression(Expression expression, string alias)
            : base(expression.ExpressionString)
        {
            // The SQL text is read from expression once, at construction, and the alias is stored
            // alongside it.
            this.alias = alias;
        }
        /// <summary>
        /// Constructs an ALIASED expression with a random alias to be passed into a Query.
        /// </summary>
        public AliasedExpression(Expression expression)
            : this(expression, "Alias" + System.Guid.NewGuid().ToString().Replace("-", "")) { }

        /// <summary>
        /// Readable only inside this assembly.
        /// </summary>
        internal string Alias
        {
            get { return alias; }
        }
    }
}
