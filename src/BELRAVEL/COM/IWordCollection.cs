using System.Runtime.InteropServices;

namespace BELRAVEL.COM
{
    /// <summary>
    /// IWordCollection
    /// </summary>
    [ComVisible(true), Guid("EB686375-7BBD-495a-99DF-AED72574ABBD")]
    public interface IWordCollection : System.Collections.IEnumerable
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
        IWord this[int index] { get; }

        /// <summary>
        /// Gets the enumerator for COM clients.
        /// </summary>
        /// <returns>The enumerator.</returns>
        [DispId(-4)]
        System.Collections.IEnumerator _NewEnum();
        #endregion Properties
    }
}
