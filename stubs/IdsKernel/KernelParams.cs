// Stand-in for the native extraction kernel (see KernelNodes.cs): the typed parameters that
// nodes and operators carry. Values are kept in memory; setting one notifies the item and its node.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	internal abstract class KernelParam<T> : KernelItem, IParam
	{
		private T value;
		private bool hasMin, hasMax;
		private T min, max;
		private readonly List<T> allowed = new List<T>();

		protected KernelParam(IClassContext classContext, T value) : base(classContext) { this.value = value; }

		public T Value { get { return value; } set { setValue(value, true); } }

		/// <summary>A value outside Min, Max or the allowed values is refused with Error set.</summary>
		public void setValue(T value, [MarshalAs(UnmanagedType.U1)] bool NotifyAndVerify)
		{
			var comparer = Comparer<T>.Default;
			if (hasMin && comparer.Compare(value, min) < 0 || hasMax && comparer.Compare(value, max) > 0 || allowed.Count > 0 && !allowed.Contains(value))
			{
				Error = string.Format(CultureInfo.InvariantCulture, "Value {0} is not allowed for {1}.", value, Name);
				throw new Exceptions.Exception(Error);
			}
			T old = this.value;
			this.value = value;
			if (!ValueChanging(this, NotifyAndVerify)) { this.value = old; return; }
			Error = null;
			ValueChanged(this, NotifyAndVerify);
		}

		public T Max { get { return max; } set { max = value; hasMax = true; } }
		public T Min { get { return min; } set { min = value; hasMin = true; } }
		public void clearMin() { hasMin = false; }
		public void clearMax() { hasMax = false; }
		public void addAllowedValue(T value) { allowed.Add(value); }
		public void removeAllowedValue(T value) { allowed.Remove(value); }
		public void removeAllowedValues() { allowed.Clear(); }

		public virtual string Display { get { return Convert.ToString(value, CultureInfo.InvariantCulture); } }
		public void parse(string value, [MarshalAs(UnmanagedType.U1)] bool NotifyAndVerify) { setValue(Parse(value), NotifyAndVerify); }
		public void value_str(string value, [MarshalAs(UnmanagedType.U1)] bool NotifyAndVerify) { parse(value, NotifyAndVerify); }
		protected virtual T Parse(string text) { return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture); }
		public string Error { get; set; }
		public bool Editable { [return: MarshalAs(UnmanagedType.U1)] get { return !Readonly; } [param: MarshalAs(UnmanagedType.U1)] set { Readonly = !value; } }
		public virtual PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes) { return new ParamDescriptor(this, attributes); }
	}

	internal class KernelInt : KernelParam<int>, IInt
	{
		public KernelInt(IClassContext classContext, int value = 0) : base(classContext ?? ClassOf("Int"), value) {}
		public override PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes) { return new IntParamDescriptor(this, attributes); }
	}

	internal class KernelFloat : KernelParam<double>, IFloat
	{
		public KernelFloat(IClassContext classContext, double value = 0) : base(classContext ?? ClassOf("Float"), value) {}
		public override PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes) { return new FloatParamDescriptor(this, attributes); }
	}

	internal class KernelBool : KernelParam<bool>, IBool
	{
		public KernelBool(IClassContext classContext, bool value = false) : base(classContext ?? ClassOf("Bool"), value) {}
		public override PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes) { return new BoolParamDescriptor(this, attributes); }
	}

	internal class KernelString : KernelParam<string>, IString
	{
		public KernelString(IClassContext classContext, string value = "") : base(classContext ?? ClassOf("String"), value) {}
		protected override string Parse(string text) { return text; }
	}

	/// <summary>A file path; Absolute resolves it against the current directory.</summary>
	internal class KernelPath : KernelParam<string>, IPath
	{
		public KernelPath(IClassContext classContext, string value = "") : base(classContext ?? ClassOf("Path"), value) { AllowAbsolute = true; }
		protected override string Parse(string text) { return text; }
		public string Absolute { get { return string.IsNullOrEmpty(Value) ? Value : Path.GetFullPath(Value); } }
		public string Relative
		{
			get
			{
				string current = Directory.GetCurrentDirectory().TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string absolute = Absolute;
				return absolute != null && absolute.StartsWith(current, StringComparison.OrdinalIgnoreCase) ? absolute.Substring(current.Length) : absolute;
			}
		}
		public bool AllowAbsolute { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
		public bool FileMustExist { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
	}

	internal class KernelDir : KernelPath, IDir
	{
		public KernelDir(IClassContext classContext, string value = "") : base(classContext ?? ClassOf("Dir"), value) {}
	}

	/// <summary>A zone in tenths of a millimetre, kept in doubles; Value rounds it to a rectangle.</summary>
	internal class KernelBox : KernelItem, IBox
	{
		public KernelBox(IClassContext classContext) : base(classContext ?? ClassOf("Box")) {}

		public Rectangle Value
		{
			get { return new Rectangle((int)Math.Round(X), (int)Math.Round(Y), (int)Math.Round(Width), (int)Math.Round(Height)); }
			set { setValue(value.X, value.Y, value.Width, value.Height); }
		}
		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
		public BoxRefPoint RefPoint { get; set; }

		public void setValue(double x, double y, double width, double height, [MarshalAs(UnmanagedType.U1)] bool notifyAndVerify)
		{
			X = x; Y = y; Width = width; Height = height;
			if (ValueChanging(this, notifyAndVerify)) ValueChanged(this, notifyAndVerify);
		}
		public void setValue(double x, double y, double width, double height) { setValue(x, y, width, height, true); }

		/// <summary>Writes into box this zone clipped to a page of the given size.</summary>
		public void normalize(double width, double height, IBox box, [MarshalAs(UnmanagedType.U1)] bool notifyAndVerify)
		{
			double x = Math.Max(0, Math.Min(X, width)), y = Math.Max(0, Math.Min(Y, height));
			box.setValue(x, y, Math.Max(0, Math.Min(X + Width, width) - x), Math.Max(0, Math.Min(Y + Height, height) - y), notifyAndVerify);
		}
		public void normalize(double width, double height, IBox box) { normalize(width, height, box, true); }

		public string Display { get { return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", X, Y, Width, Height); } }
		public void parse(string value, [MarshalAs(UnmanagedType.U1)] bool NotifyAndVerify)
		{
			string[] parts = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			setValue(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture),
				double.Parse(parts[2], CultureInfo.InvariantCulture), double.Parse(parts[3], CultureInfo.InvariantCulture), NotifyAndVerify);
		}
		public void value_str(string value, [MarshalAs(UnmanagedType.U1)] bool NotifyAndVerify) { parse(value, NotifyAndVerify); }
		public string Error { get; set; }
		public bool Editable { [return: MarshalAs(UnmanagedType.U1)] get { return !Readonly; } [param: MarshalAs(UnmanagedType.U1)] set { Readonly = !value; } }
		public PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes) { return new BoxParamDescriptor(this, attributes); }
	}
}
