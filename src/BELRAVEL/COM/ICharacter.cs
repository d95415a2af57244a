using System.Runtime.InteropServices;

namespace BELRAVEL.COM
{
    /// <summary>
    /// ICharacter
    /// </summary>
    [ComVisible(true), Guid("A8167314-18CA-464b-B052-764F9743C83F")]
    public interface ICharacter
    {
        #region Properties

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        [DispId(1)]
        string Value { get; }

        /// <summary>
        /// Gets the zone.
        /// </summary>
        /// <value>The zone.</value>
        [DispId(2)]
        Rectangle Zone { get; }

		/// <summary>
		/// Gets the confidence.
		/// </summary>
		/// <value>The confidence.</value>
		[DispId(3)]
		int Confidence { get; }
        #endregion Properties
    }
}
