using System.Runtime.InteropServices;

using BELRAVEL.Data.Paragraphs.Text;

namespace BELRAVEL.COM
{
    /// <summary>
    /// IWord
    /// </summary>
    [ComVisible(true), Guid("E7716978-3E9D-43fb-AE79-BD41FF4E306D")]
    public interface IWord
    {
        #region Properties

        /// <summary>
        /// Gets the word for complete word.
        /// </summary>
        /// <value>The value.</value>
        [DispId(1)]
        string Value { get; }

		/// <summary>
		/// Gets the zone visible in the ScrollBox.
		/// </summary>
		/// <value>The zone.</value>
		[DispId(2)]
		Rectangle Zone { get; }

		/// <summary>
		/// Gets the zone of a complete word.
		/// It can be outside the zone visible in the ScrollBox.
		/// </summary>
		/// <value>The complete Box.</value>
		[DispId(3)]
		Rectangle CompleteZone { get; }

		/// <summary>
		/// Gets the confidence.
		/// </summary>
		/// <value>The confidence.</value>
		[DispId(4)]
		int Confidence { get; }

		/// <summary>
		/// Gets the charactes in this word.
		/// </summary>
		/// <value>The charactes.</value>
		[DispId(5)]
		ICharacterCollection Characters { get; }
        #endregion Properties
    }
}
