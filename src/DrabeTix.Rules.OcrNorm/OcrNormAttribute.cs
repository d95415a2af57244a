/*
 * Attribute that tags a class with a description string, as each norm class here carries, e.g.
 * "Amount normalization", plus a settable integer.
 */
using System;


namespace DrabeTix.Rules.OcrNorm
{
    /// <summary>
    /// Allowed on any target, several times per target, and not inherited by derived classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    sealed public class OcrNormAttribute : Attribute
    {
        /// <summary>
        /// Fixed at construction; read back through PositionalString.
        /// </summary>
        readonly string description;

        // This is a positional argument
        public OcrNormAttribute(string description)
        {
            this.description = description;
        }

        public string PositionalString
        {
            get { return description;}
        }

        // This is a named argument
        private int _namedInt;
        public int NamedInt
        {
            get { return _namedInt; }
            set { _namedInt = value; }
        }
    }
}
