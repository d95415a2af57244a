using System;

namespace DrabeTix.Runtime.Processor
{
	/// <summary>Raised when the processor cannot go on, e.g. when error pipelines keep failing.</summary>
	public class ProcessorException : Exception
	{
		public ProcessorException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>Raised when a handler of <see cref="Processor.Cancel"/> cancels the processing.</summary>
	public class PipelineCanceledException : Exception
	{
		public PipelineCanceledException(string message)
			: base(message)
		{
		}
	}

	/// <summary>Raised when a module of a pipeline fails; names the pipeline, the module and its place.</summary>
	public class PipelineBrokenException : Exception
	{
		public PipelineBrokenException(string pipelineName, string id, string moduleName, Exception innerException)
			: base(string.Format("Module '{0}' of pipeline '{1}' failed: {2}", moduleName, pipelineName, innerException.Message), innerException)
		{
			PipelineName = pipelineName;
			Id = id;
			ModuleName = moduleName;
		}

		public string PipelineName { get; private set; }

		public string Id { get; private set; }

		public string ModuleName { get; private set; }
	}
}

namespace DrabeTix.Runtime
{
	/// <summary>Raised when a pipeline's module cannot be initialised; names the pipeline and the module.</summary>
	public class ProcessorInitializeException : Exception
	{
		public ProcessorInitializeException(string pipelineName, string moduleName, Exception innerException)
			: base(innerException.Message, innerException)
		{
			PipelineName = pipelineName;
			ModuleName = moduleName;
		}

		public string PipelineName { get; private set; }

		public string ModuleName { get; private set; }
	}
}
