/*
 * Pairs a field name, set once by the constructor, with a data type that any caller may assign or
 * change later.
 */
namespace IXRARIX.Runtime
{
    /// <summary>
    /// Definition of a TopLink field.
    /// </summary>
    public class ConfiguredField
    {
        #region Constructors

        public ConfiguredField (string name)
        {
            Name = name;
        }

        #endregion Constructors

        #region Properties

        public string Name
        {
            get;
            // Within this class, only the constructor assigns it.
            private set;
        }

        /// <summary>
        /// Stays null until a caller sets it.
        /// </summary>
        public string DataType
        {
            get;
            set;
        }

        #endregion Properties
    }
}
