using System.Runtime.InteropServices;

namespace BELRAVEL.COM
{
    /// <summary>
    /// ICharacterCollection
    /// </summary>
    [ComVisible(true), Guid("6838BD9A-3217-480b-8B96-3849311479EB")]
    public interface ICharacterCollection : System.Collections.IEnumerable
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
        ICharacter this[int index] { get; }

        /// <summary>
        /// Gets the enumerator for COM clients.
        /// </summary>
        /// <returns>The enumerator.</returns>
        [DispId(-4)]
        System.Collections.IEnumerator _NewEnum();
        #endregion Properties
    }
}
