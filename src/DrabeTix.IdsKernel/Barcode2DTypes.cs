using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	public class Barcode2DTypeFlags
	{
		private Dictionary<Barcode2DType, bool> dictionary;
		public Barcode2DTypeFlags() : this(false)
		{
		}
		/// <summary>
		/// Every enum value gets an entry set to initValue, so the getter works for any defined
		/// value. A value outside the enum throws KeyNotFoundException on get but is added by set.
		/// Enum.GetValues lists aliased members separately, so two names with one value would make
		/// Add throw ArgumentException.
		/// </summary>
		public Barcode2DTypeFlags([MarshalAs(UnmanagedType.U1)] bool initValue)
		{
			dictionary = new Dictionary<Barcode2DType, bool>();
			foreach (Barcode2DType key in Enum.GetValues(typeof(Barcode2DType)))
				dictionary.Add(key, initValue);
		}
		public bool this[Barcode2DType key]
		{
			[return: MarshalAs(UnmanagedType.U1)]get { return dictionary[key]; }
			[param: MarshalAs(UnmanagedType.U1)]set { dictionary[key] = value; }
		}
	}
	[DefaultMember("Item")]
	public class Barcode2DTypes : Barcode2DTypeFlags
	{
		public Barcode2DTypes([MarshalAs(UnmanagedType.U1)] bool initValue) : base(initValue)
		{
		}
		public Barcode2DTypes() : base(false)
		{
		}
	}
}
