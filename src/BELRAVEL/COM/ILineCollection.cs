using System.Runtime.InteropServices;

namespace BELRAVEL.COM
{
    /// <summary>
    /// ILineCollection
    /// </summary>
    [ComVisible(true), Guid("12B1E96D-534B-4a46-BF71-62E23EEF8EDF")]
    public interface ILineCollection : System.Collections.IEnumerable
    {
        #region Properties

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        [DispId(1)]
        int Count { get; }

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        [DispId(2)]
        ILine this[int index] { get; }

        /// <summary>
        /// Gets the enumerator for COM clients.
        /// </summary>
        /// <returns>The enumerator.</returns>
        [DispId(-4)]
        System.Collections.IEnumerator _NewEnum();
        #endregion Properties
    }
}
