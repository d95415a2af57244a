using System;
using System.Collections;
using BELRAVEL.Runtime;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Interface for the convert progress event args.
	/// </summary>
	public interface IConvertProgressEventArgs
	{
		/// <summary>
		/// Dictionary with named properties and values.
		/// </summary>
		IDictionary Dictionary
		{
			// The same dictionary passed to the conversion, so changes made by a handler are
			// visible to the converter.
			get;
		}

        /// <summary>
        /// Extension the Provider is using when crafting the result
        /// for this call. An Extension can be used to request/modify
        /// what happens in the Provider when the IFileList is being prepared
        /// for use in a xml document.
        /// </summary>
        /// <remarks>
        /// PreConvert/PostConvert Events.
        /// </remarks>
        IExtension Extension { get; }

        /// <summary>
        /// A value indicating that the progress will be canceled.
        /// Can be set when the OnNewFile event has occured.
        /// </summary>
        bool Cancel
		{
			// Setting this to true from a handler asks the caller to stop processing the session.
			get;
			set;
		}

        /// <summary>
        /// The current index.
        /// </summary>
        /// <remarks>
        /// OnNewFiles Events.
        /// 
        /// PreConvert/PostConvert Events.
        /// </remarks>
		int Index
		{
			// A zero-based position within the session of Size files.
			get;
		}

        /// <summary>
        /// The number of files in this session.
        /// </summary>
        /// <remarks>
        /// OnNewFiles Events.
        /// 
        /// PreConvert/PostConvert Events.
        /// </remarks>
		int Size
		{
			get;
		}
	}
}
