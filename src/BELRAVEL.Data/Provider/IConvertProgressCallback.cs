using System;
using System.Collections;
using BELRAVEL.Runtime;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Interface callback for notifying convert progress for a document
	/// </summary>
	public interface IConvertProgressCallback
	{
        /// <summary>
        /// Occurs just prior the document is converted into an IDocument.
        /// </summary>
        /// <param name="dic">Dictionary containing name-value pairs used by the SDK.</param>
        /// <param name="extension">Extension knowledge.</param>
        /// <param name="index">Index of the file being converted.</param>
        /// <param name="count">Number of files being converted.</param>
        /// <param name="input">Byte array representation of the input file.</param>
        /// <returns>Boolean flag to determine whether to cancel conversion.</returns>
		bool OnPreConvert
        (
            IDictionary dic,
            IExtension  extension,
            int         index,
            int         count,
            byte[]      input
        );
        /// <summary>
        /// Occurs just after the document is converted into an IDocument
        /// </summary>
        /// <param name="dic">Dictionary containing name-value pairs used by the SDK.</param>
        /// <param name="extension">Extension knowledge.</param>
        /// <param name="index">Index of the file being converted.</param>
        /// <param name="count">Number of files being converted.</param>
        /// <param name="objects">Corresponds to the result of the conversion.</param>
        /// <returns>Boolean flag to determine whether to cancel conversion.</returns>
        bool OnPostConvert
        (
            IDictionary dic,
            IExtension  extension,
            int         index,
            int         count,
            object[]    objects
        );
	}
}
