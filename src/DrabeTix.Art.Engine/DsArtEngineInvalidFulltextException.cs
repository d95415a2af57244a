namespace DrabeTix.Art.Engine
{
	using System;
	using System.Security.Permissions;
	using DSArtKernel = DrabeTix.Art.Kernel;
	using Interface = DrabeTix.Art.Engine.Interface;

	/// <summary>
	/// Exception to be thrown when the artengine.dll related API call fails because 
	/// at least one of the passed documents doesn't contain valid fulltext. 
	/// </summary>
	[Serializable]
	public class DsArtEngineInvalidFulltextException : DsArtEngineException
	{
		/// <summary>
		/// Creates an instance of DsArtEngineInvalidFulltextException class.
		/// </summary>
		public DsArtEngineInvalidFulltextException()
		{
		} 

		/// <summary>
		/// Creates an instance of DsArtEngineInvalidFulltextException class.
		/// </summary>
		/// <param name="message">Exception message.</param>
		public DsArtEngineInvalidFulltextException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Creates an instance of DsArtEngineInvalidFulltextException class.
		/// </summary>
		/// <param name="message">Exception message.</param>
		/// <param name="innerException">Inner exception.</param>
		public DsArtEngineInvalidFulltextException(string message, Exception innerException) 
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Takes the base kernel type, because RethrowConvertedException passes the exception
		/// without a cast after checking its type.
		/// </summary>
		internal DsArtEngineInvalidFulltextException(DSArtKernel.DsArtKernelWrprException dsArtKernelWrprFulltextException) :
			base(dsArtKernelWrprFulltextException.Message, dsArtKernelWrprFulltextException)
		{
			// Sets again what the base constructor would set, since the base constructor used here
			// only passes on the message and the inner exception.
			file = dsArtKernelWrprFulltextException.File;
			line = dsArtKernelWrprFulltextException.Line;
		}

	}
}
