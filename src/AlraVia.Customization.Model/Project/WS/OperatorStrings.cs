using AlraVia.Customization.Lib.Impl;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Defines the various qualifier operators as strings.
    /// </summary>
    public struct OperatorStrings
    {
        /// <summary>Equality operator</summary>
        public const string Equal = "=";
        /// <summary>Greater than</summary>
        public const string Greater = ">";
        /// <summary>Greater than equal</summary>
        public const string Greaterequal = ">=";
        /// <summary>Less than</summary>
        public const string Less = "<";
        /// <summary>Less than equal</summary>
        public const string Lessequal = "<=";
        /// <summary>Operator between</summary>
        public const string Between = "between";
        /// <summary>Operator to check if a value is in a set of values</summary>
        public const string In = "in";
        /// <summary>Operator to check "Like" condition</summary>
        public const string Like = "like";
        /// <summary>The is null condition qualifier</summary>
        public const string Isnull = "isnull";
        /// <summary>The condition isA</summary>
        public const string IsA = "isA";

        /// <summary>The equal character</summary>
        public const char EqualSign = '=';
        /// <summary>The case sensitivity character, this can be used to process qualifier types
        /// with a certain kind of "casing"</summary>
        public const char Case = 'c';
    }
}
