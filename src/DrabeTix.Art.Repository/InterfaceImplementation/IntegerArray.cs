namespace DrabeTix.Art.Repository.InterfaceImplementation
{
    /// <summary>
    /// This class implements the interface IIntegerArray
    /// </summary>
    internal sealed class IntegerArray : IIntegerArray
    {
        private int[] array;

        // Constructors:

        public IntegerArray(int[] array)
        {
            // Null is stored as an empty array, so GetCount never throws and returns 0.
            this.array = (array == null) ? new int[0] : array;
        } //IntegerArray

        // Public Interface:


        #region IIntegerArray Members

        /// <summary>
        /// Returns the internal array.
        /// </summary>
        /// <returns></returns>
        public int[] GetArray()
        {
            // Returns the stored array itself, not a copy, so changes by the caller show up here.
            return this.array;
        } //GetArray


        /// <summary>
        /// Gets the array length.
        /// </summary>
        /// <returns>the number of ints in the array</returns>
        public int GetCount()
        {
            return this.array.Length;
        } //GetCount


        /// <summary>
        /// Gets the specified index of the array.
        /// </summary>
        /// <param name="index">the zero-based index into the array.</param>
        /// <returns>the array value of the specified index</returns>
        public int GetElement(int index)
        {
            // An index outside 0..GetCount()-1 throws IndexOutOfRangeException.
            return this.array[index];
        } //GetElement

        #endregion
    } //class IntegerArray
} //namespace DrabeTix.Art.Repository.InterfaceImplementation
