using System.Runtime.InteropServices;

using BELRAVEL.COM;

namespace BELRAVEL.COM
{
    /// <summary>
    /// ILine
    /// </summary>
    [ComVisible(true), Guid("A4B36373-9DCA-41e3-8721-E2504848FF9B")]
    public interface ILine
    {
        #region Properties

        /// <summary>
        /// Gets the value for complete line.
        /// </summary>
        /// <value>The value for line.</value>
        [DispId(1)]
        string Value { get; }

        /// <summary>
        /// Gets the zone visible in the ScrollBox.
        /// </summary>
        /// <value>The zone.</value>
        [DispId(2)]
        Rectangle Zone { get; }

        /// <summary>
        /// Gets the zone of a complete line.
        /// It can be outside the zone visible in the ScrollBox.
        /// </summary>
        /// <value>The complete Zone.</value>
        [DispId(3)]
        Rectangle CompleteZone { get; }

		/// <summary>
		/// Gets the confidence.
		/// </summary>
		/// <value>The confidence.</value>
		[DispId(4)]
		int Confidence { get; }
        
		/// <summary>
		/// Gets the words in the line.
		/// </summary>
		/// <value>The words.</value>
		[DispId(5)]
		IWordCollection Words { get; }
        #endregion Properties
    }
}
