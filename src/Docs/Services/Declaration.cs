namespace Docs.Services
{
    /// <summary>
    /// One CSS property with its value, for example color: red.
    /// </summary>
    internal class Declaration
    {
        private string name;
        private Expression expression;

        /// <summary>
        /// Creates a declaration.
        /// </summary>
        /// <param name="name">The property name, stored in lower case</param>
        /// <param name="expression">The property value</param>
        public Declaration(string name, Expression expression)
        {
            this.name = name.ToLower();
            this.expression = expression;
        }

        /// <summary>
        /// The property name in lower case.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The property value.
        /// </summary>
        public Expression Expression
        {
            get { return expression; }
        }
    }
}
