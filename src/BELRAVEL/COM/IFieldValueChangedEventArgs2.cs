using System.Runtime.InteropServices;

using BELRAVEL.Adapters;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.COM
{
    /// <summary>
    /// IFieldValueChangedEventArgs2
    /// </summary>
    [ComVisible(true), Guid("B90A189A-B5E4-4c7a-853B-78228F258D54")]
    public interface IFieldValueChangedEventArgs2
    {
        #region Properties

        /// <summary>
        /// Gets the lines.
        /// </summary>
        /// <value>The lines.</value>
        ILineCollection Lines { get; }

        /// <summary>
        /// Gets the words.
        /// </summary>
        /// <value>The words.</value>
        IWordCollection Words { get; }

        /// <summary>
        /// Gets the words click order.
        /// </summary>
        /// <value>The words click order.</value>
        IWordCollection WordsClickOrder { get; }

        /// <summary>
        /// Gets the enveloping zone.
        /// </summary>
        /// <value>The enveloping zone.</value>
        Rectangle EnvelopingZone { get; }

        /// <summary>
        /// Gets the user zone.
        /// </summary>
        /// <value>The user zone.</value>
        Rectangle UserZone { get; }
        #endregion Properties
    }
}
