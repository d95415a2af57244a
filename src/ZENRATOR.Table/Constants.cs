namespace ZENRATOR.Table
{
    /// <summary>
    /// Separators for the nested string serializations. Each level must use a character that cannot
    /// occur in the values it separates.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The separator used between the learned regular expressions
        /// </summary>
        public const char SeparatorModels = '■';

        /// <summary>
        /// The separator between two fields in the serialization of NewTableBuilder
        /// </summary>
        public const char SeparatorBig = '◆';

        /// <summary>
        /// A "medium" separator for internal structures
        /// </summary>
        public const char SeparatorMedium = '◇';

        /// <summary>
        /// A "fine" separator for internal structures
        /// </summary>
        public const char SeparatorFine = '●';

        /// <summary>
        /// A "finer" separator for internal structures
        /// </summary>
        public const char SeparatorFiner = '‡';

        /// <summary>
        /// A finest separator for internal structures
        /// </summary>
        public const char SeparatorFinest = '▫';
    }
}
