/*
 * Carry per-step data to the handlers of the provider's PreConvert and PostConvert events: the
 * shared conversion dictionary, the converter extension, the step's index and total, plus either
 * the input bytes or the result objects. Handlers set Cancel, and the provider reads it once the
 * event returns to stop further conversion.
 */
using System;
using System.Collections;
using BELRAVELRuntime = BELRAVEL.Runtime;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Datas of ConvertProgress Event
	/// </summary>
	public class ConvertProgressEventArgs : EventArgs, IConvertProgressEventArgs
	{
		/// <summary>
		/// current dictionary
		/// </summary>
		private readonly IDictionary dic;

		/// <summary>
		/// IConvertDocument extension info
		/// </summary>
		private readonly BELRAVELRuntime.IExtension extension;

		/// <summary>
		/// index of event
		/// </summary>
		private readonly int index;

		/// <summary>
		/// size of event
		/// </summary>
		private readonly int size;

		/// <summary>
		/// Create ConvertProgressEventArgs instance
		/// </summary>
		/// <param name="dic">current conversion status information</param>
		/// <param name="extension">IConvertDocument plugin</param>
		/// <param name="index">processing instance index</param>
		/// <param name="size">processing instance size</param>

		public ConvertProgressEventArgs(IDictionary dic, BELRAVELRuntime.IExtension extension, int index, int size)
		{
			// Entries a handler changes are seen by everyone holding this same dictionary.
			this.dic = dic;
			this.extension = extension;
			// Index and size are kept as given, with no range check.
			this.index = index;
			this.size = size;
		}

		/// <summary>
		/// Dictionary original instance (reference type)
		/// </summary>
		public IDictionary Dictionary { get { return dic; } }

		#region IProgressEvent Members

		/// <summary>
		/// IConvertDocument plugin
		/// </summary>
		public BELRAVELRuntime.IExtension Extension { get { return extension; } }

		/// <summary>
		/// end of all
		/// </summary>
		public bool Cancel { get; set; }

		/// <summary>
		/// processing instance index
		/// </summary>
		public int Index { get { return index; } }

		/// <summary>
		/// processing instance size
		/// </summary>
		public int Size { get { return size; } }

		#endregion
	}

	/// <summary>
	/// Event data for a step about to run, adding the bytes that step will convert.
	/// </summary>
	public class PreConvertProgressEventArgs : ConvertProgressEventArgs, IPreConvertProgressEventArgs
	{
		/// <summary>
		/// byte[] to be conversion
		/// </summary>
		private readonly byte[] input;

		/// <summary>
		/// Create PreConvertProgressEventArgs instance
		/// </summary>
		/// <param name="dic">current conversion status information</param>
		/// <param name="extension">IConvertDocument plugin</param>
		/// <param name="index">processing instance index</param>
		/// <param name="count">processing instance size</param>
		/// <param name="input">conversion content</param>
		public PreConvertProgressEventArgs(IDictionary dic, BELRAVELRuntime.IExtension extension, int index, int count, byte[] input)
			: base(dic, extension, index, count)
		{
			// The array reference is kept, not copied, so handlers see the caller's own bytes.
			this.input = input;
		}

		#region IPreConvertProcessEvent Members

		public byte[] Input { get { return input; } }

		#endregion
	}

	/// <summary>
	/// Event data for a finished step, adding the objects it produced.
	/// </summary>
	public class PostConvertProgressEventArgs : ConvertProgressEventArgs, IPostConvertProgressEventArgs
	{
		/// <summary>
		/// object[] result from conversion
		/// </summary>
		private readonly object[] objects;

		/// <summary>
		/// Create PostConvertProgressEventArgs instance
		/// </summary>
		/// <param name="objects">conversion result</param>
		/// <param name="dic">current conversion status information</param>
		/// <param name="extension">IConvertDocument plugin</param>
		/// <param name="index">processing instance index</param>
		/// <param name="count">processing instance size</param>
		public PostConvertProgressEventArgs(object[] objects, IDictionary dic, BELRAVELRuntime.IExtension extension, int index, int count)
			: base(dic, extension, index, count)
		{
			// Unlike the pre-event constructor, which takes its input last, this one takes the
			// result objects first; the array is kept as given.
			this.objects = objects;
		}

		#region IPostConvertProcessEvent Members

		public object[] Objects { get { return objects; } }

		#endregion
	}
}
