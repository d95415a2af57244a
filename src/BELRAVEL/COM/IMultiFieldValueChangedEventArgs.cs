using System.Runtime.InteropServices;

namespace BELRAVEL.COM
{
    /// <summary>
    /// IMultiFieldValueChangedEventArgs
    /// </summary>
    [ComVisible(true), Guid("E5D9136E-5ECC-48D8-B875-2A15588B2E60")]
    public interface IMultiFieldValueChangedEventArgs
    {
        #region Properties
        /// <summary>
        /// Gets the index of the field in the list of multiple fields at the same position.
        /// </summary>
        /// <value>The index.</value>
        int Index { get; }

        /// <summary>
        /// Gets the number of multiple fields located at the same position.
        /// </summary>
        /// <value>The count.</value>
        int Count { get; }

        /// <summary>
        /// Gets a value indicating whether [changed by auto fill].
        /// </summary>
        /// <value><c>true</c> if [changed by auto fill]; otherwise, <c>false</c>.</value>
        bool ChangedByAutoFill { get; }
        #endregion Properties
    }
}
