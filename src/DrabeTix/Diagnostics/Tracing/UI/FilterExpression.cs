/*
 * Pairs a display name with a regular-expression pattern that selects trace files; an empty
 * pattern matches every file.
 */
namespace DrabeTix.Diagnostics.Tracing.UI
{
    class FilterExpression
    {
        private string name = "";
        private string expression = "";

        public FilterExpression(string name, string expression)
        {
            this.name = name;
            this.expression = expression;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Expression
        {
            get { return expression; }
            set { expression = value; }
        }

        public void ExecuteExpression()
        { }

        /// <summary>
        /// A combo box holding these objects shows this name as the entry text.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

    }
}
