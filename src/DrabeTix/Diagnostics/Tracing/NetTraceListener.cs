namespace DrabeTix.Diagnostics.Tracing
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// NetTraceListener communicates with TraceManager when new messages needs to be traced.
	/// </summary>
	internal class NetTraceListener : TraceListener
	{
		/// <summary>
		/// Writes the value of the object's ToString method to the output window
		/// followed by a line terminator (\r\n).
		/// </summary>
		/// <param name="o">
		/// An Object method whose name is the name of the 
		/// output window followed by a period (.) 
		/// and the value of the object's ToString method..
		/// </param>
		public override void WriteLine(object o)
		{
			// Exceptions are routed as errors with their Message as text, so they are not
			// flattened to a fine-level ToString.
			if (o is Exception)
				TraceManager.RootTracer.WriteError(((Exception)o).Message, (Exception)o);
			else
				TraceManager.RootTracer.WriteFine(o);
		}

		/// <summary>
		/// Writes the value of the object's ToString method to the output window
		/// followed by a line terminator (\r\n) and the category name.
		/// </summary>
		/// <param name="o">
		/// An Object whose name is the name of the 
		/// output window followed by a period (.) 
		/// and the value of the object's ToString method.</param>
		/// <param name="category">Source of channel message i.e Application, Core etc.</param>
		public override void WriteLine(object o, string category)
		{
			// The category names the tracer that receives the message; an exception is still
			// written as an error.
			if (o is Exception)
				TraceManager.GetTracer(category).WriteError(((Exception)o).Message, (Exception)o);
			else
				TraceManager.GetTracer(category).WriteFine(o);
		}

		/// <summary>
		/// Writes a message to the output window followed 
		/// by a line terminator (\r\n).
		/// </summary>
		/// <param name="message">
		///  A message to write.
		/// </param>
		public override void WriteLine(string message)
		{
			// String overloads always write at fine level, even for text that looks like an error.
			TraceManager.RootTracer.WriteFine(message);
		}

		/// <summary>
		/// Writes a message to the output window followed 
		/// by a line terminator (\r\n).and a category name..
		/// </summary>
		/// <param name="message">
		///  A message to write.
		/// </param>
		/// <param name="category">Source of channel message i.e Application, Core etc.</param>
		public override void WriteLine(string message, string category)
		{
			// Uncategorized output goes to RootTracer; categorized output goes to the tracer for
			// that category.
			TraceManager.GetTracer(category).WriteFine(message);
		}
	  
		/// <summary>
		/// Writes a message to the output window.
		/// </summary>
		/// <param name="message">
		/// A message to write.
		/// </param>
		public override void Write(string message)
		{
			// Write and WriteLine both produce one whole message, since no partial-line buffering
			// is done here.
			TraceManager.RootTracer.WriteFine(message);
		}
	    

		/// <summary>
		/// Writes a message to the output window followed by a category name.
		/// </summary>
		/// <param name="message">A message to write.</param>
		/// <param name="category">Source of channel message i.e Application, Core etc.</param>
		public override void Write(string message, string category)
		{
			TraceManager.GetTracer(category).WriteFine(message);
		}

		/// <summary>
		/// Writes the value of the object's ToString method to the output window.
		/// </summary>
		/// <param name="o">
		/// An Object whose name is the name of the 
		/// output window followed by a period (.) 
		/// and the value of the object's ToString method.
		/// </param>
		public override void Write(object o)
		{
			// Same exception check as WriteLine(object), so Write and WriteLine route identically.
			if (o is Exception)
				TraceManager.RootTracer.WriteError(((Exception)o).Message, (Exception)o);
			else
				TraceManager.RootTracer.WriteFine(o);
		}

		/// <summary>
		/// Writes the value of the object's ToString method to the output window 
		/// followed by a category name.
		/// </summary>
		/// <param name="o">An Object to write.</param>
		/// <param name="category">Source of channel message i.e Application, Core etc.</param>
		public override void Write(object o, string category)
		{
			if (o is Exception)
				TraceManager.GetTracer(category).WriteError(((Exception)o).Message, (Exception)o);
			else
				TraceManager.GetTracer(category).WriteFine(o);
		}
		 
		/// <summary>
		/// Emits an error message to the listener you create when you 
		/// implement the TraceListener class.
		/// </summary>
		public override void Fail(string message)
		{
			// Failures from Debug.Assert or Trace.Fail are logged through the root tracer as
			// errors instead of raising a dialog.
			TraceManager.RootTracer.WriteError(message);	
		}
		
		/// <summary>
		/// Emits an error message and a detailed error message to the 
		/// listener you create when you implement the TraceListener class.
		/// </summary>
		public override void Fail(string message, string detailMessage)
		{
			// Message and detail are joined with "][", the same format MessageDetails.ToString
			// produces.
			TraceManager.RootTracer.WriteError(message + "][" + detailMessage);
		}
	}
}
