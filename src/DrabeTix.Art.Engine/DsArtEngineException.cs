namespace DrabeTix.Art.Engine
{
	using System;
	using System.Security.Permissions;
	using System.Runtime.Serialization;
	using DSArtKernel = DrabeTix.Art.Kernel;


	/// <summary>
	/// Exception to be thrown when the artengine.dll related API call failes. 
	/// </summary>
	[Serializable]
	public class DsArtEngineException : Exception, Interface.IDsArtEngineException
	{
		/// <summary>
		/// Creates an instance of DsArtEngineException class.
		/// </summary>
		public DsArtEngineException() 
		{
		}


		/// <summary>
		/// Creates an instance of DsArtEngineException class.
		/// </summary>
		/// <param name="message">Exception message.</param>
		public DsArtEngineException(string message)
			: base(message)
		{
		}


		/// <summary>
		/// Creates an instance of DsArtEngineException class.
		/// </summary>
		/// <param name="message">Exception message.</param>
		/// <param name="innerException">Inner exception.</param>
		public DsArtEngineException(string message, Exception innerException)
			: base(message, innerException)
		{
		}


		/// <summary>
		/// Keeps the kernel's source file and line and the kernel exception as the inner exception.
		/// </summary>
		internal DsArtEngineException(DSArtKernel.DsArtKernelWrprException dsArtKernelWrprException)
			: base(dsArtKernelWrprException.Message, dsArtKernelWrprException)
		{
			file = dsArtKernelWrprException.File;
			line = dsArtKernelWrprException.Line;
		}


		/// <summary>
		/// Gets the file with source of the exception.
		/// </summary>
		public string File
		{
			get { return file; }
		}


		/// <summary>
		/// Gets the line number of the <see cref="File"/>.
		/// </summary>
		public int Line
		{
			get { return line; }
		}


		/// <summary>
		/// Called on serialization of the exception.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// File and Line are written in addition to the base data. No deserializing constructor
			// is shown that would read them back.
			info.AddValue("File", file);
			info.AddValue("Line", line);

			base.GetObjectData(info, context);
		}


		/// <summary>
		/// Converts <see cref="DSArtKernel.DsArtKernelWrprException"/> to appropriate engine exception if possible.
		/// </summary>
		/// <param name="ex"><see cref="DSArtKernel.DsArtKernelWrprException"/> to convert.</param>
		internal static void RethrowConvertedException(DSArtKernel.DsArtKernelWrprException ex)
		{
			// The type is checked for an exact match, so subclasses of the fulltext exception end
			// up in the generic branch.
			if (ex.GetType() == typeof(DSArtKernel.DsArtKernelWrprInvalidFulltextException))
			{
				throw new DsArtEngineInvalidFulltextException(ex);
			}
			else
			{
				throw new DsArtEngineException(ex);
			}
		}


		protected string file;
		protected int line;
	}
}
