/*
 * Wraps kernel result nodes as typed .NET objects. Each property reads or writes one entry of the
 * node's Params collection, or fetches one entry of its Children, by a fixed numeric key.
 * Inheritance follows the result hierarchy: RecoResultImpl holds the accessors shared by all
 * results, and subclasses such as TypesResultImpl, DrabeTixResultImpl and OcrResultImpl add their
 * own keys on top of them. Most accessors cast with `as` and then use `.Value`, so they need the
 * item to exist and have the expected type.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace DrabeTix.IdsKernel
{
	using ksResult = idskernel.Result;

	class ResultBaseImpl : WorkItemImpl, IResultBase
	{
	}

	/// <summary>
	/// Basic recognition result. Value, raw value, zone, state, source and confidence each sit
	/// under their own Params key.
	/// </summary>
	[DebuggerDisplay("Name={Name} Luid={Luid} ClassContext.Id={ClassContext.Id} ResultState={ResultState} Children={Children.Size} ResultValue = {ResultValue}")]
	class RecoResultImpl : ResultBaseImpl, IRecoResult
	{
		/// <summary>
		/// The key must hold an IString. Otherwise the as-cast yields null and reading Value
		/// throws.
		/// </summary>
		public virtual string ResultValue
		{
			get { return (Params.At(2121u) as IString).Value; }
			set { (Params.At(2121u) as IString).Value = value; }
		}
		public virtual string ResultRawValue
		{
			// Unlike ResultValue, a missing item at this key reads as string.Empty. The setter
			// still needs the item to exist.
			get { IItem rawValue = Params.At(2129u);if (rawValue == null) return string.Empty;return (rawValue as IString).Value; }
			set { (Params.At(2129u) as IString).Value = value; }
		}
		/// <summary>
		/// Write-only: this class gives no getter for the zone.
		/// </summary>
		public virtual System.Drawing.Rectangle ResultZone
		{
			set { (Params.At(2122u) as IBox).Value = value; }
		}
		/// <summary>
		/// Write-only, and the enum is stored as text, not as its number. Only the values 18600 to
		/// 18605 are mapped, and each copies the kernel global constant of the same number into the
		/// IString. Any other value leaves the stored text unchanged. GC.KeepAlive keeps this
		/// wrapper reachable until the constant has been copied.
		/// </summary>
		public virtual unsafe ResultState ResultState
		{
			set
			{
				IString result = Params.At(2123u) as IString;
				switch ((int)value)
				{
					case 18600:
						result.Value = new string(ksResult.GetGlobalConstant(18600u));
						break;
					case 18601:
						result.Value = new string(ksResult.GetGlobalConstant(18601u));
						break;
					case 18602:
						result.Value = new string(ksResult.GetGlobalConstant(18602u));
						break;
					case 18603:
						result.Value = new string(ksResult.GetGlobalConstant(18603u));
						break;
					case 18604:
						result.Value = new string(ksResult.GetGlobalConstant(18604u));
						break;
					case 18605:
						result.Value = new string(ksResult.GetGlobalConstant(18605u));
						break;
				}
				GC.KeepAlive(this);
			}
		}
		public virtual System.Drawing.Rectangle ResultCiaZone
		{
			get { return (Params.At(2125u) as IBox).Value; }
			set { (Params.At(2125u) as IBox).Value = value; }
		}
		public virtual string ResultSource
		{
			get { return (Params.At(2126u) as IString).Value; }
			set { (Params.At(2126u) as IString).Value = value; }
		}
		public virtual int ResultConfidence
		{
			get { return (Params.At(2127u) as IInt).Value; }
			set { (Params.At(2127u) as IInt).Value = value; }
		}
		/// <summary>
		/// Debugger helper that turns the Children collection into an array, so it can be shown
		/// element by element.
		/// </summary>
		class RecoResultDebugView
		{
			RecoResultImpl recoResult;
			public RecoResultDebugView(RecoResultImpl recoResult)
			{
				this.recoResult = recoResult;
			}
			public INode[] Children
			{
				get
				{
					// The array length comes from Size and is filled in enumeration order, so the
					// two must agree.
					INode[] children = new INode[recoResult.Children.Size];
					int i = 0;
					foreach (INode child in recoResult.Children)
						children[i++] = child;
					return children;
				}
			}
		}
	}

	class TypesResultImpl : RecoResultImpl, ITypesResult
	{
		public virtual string ResultFoundClass
		{
			get { return (Params.At(4861u) as IString).Value; }
			set { (Params.At(4861u) as IString).Value = value; }
		}
		public virtual string ResultFoundType
		{
			get { return (Params.At(4862u) as IString).Value; }
			set { (Params.At(4862u) as IString).Value = value; }
		}
		public virtual string ResultFoundTypePath
		{
			get { return (Params.At(4866u) as IString).Value; }
			set { (Params.At(4866u) as IString).Value = value; }
		}
	}

	class DrabeTixResultImpl : RecoResultImpl, IDrabeTixResult
	{
		public virtual INode Documents
		{
			// Children are fetched by key and cast with `as`, so a missing child, or one of
			// another type, gives null.
			get { return Children.At(4852u) as INode; }
		}
		public virtual ITypesResult Classify
		{
			get { return Children.At(4853u) as ITypesResult; }
		}
		public virtual IRawResult Index
		{
			get { return Children.At(4854u) as IRawResult; }
		}
		public virtual INode Images
		{
			get { return Children.At(4855u) as INode; }
		}
		public virtual INode AttributeFile
		{
			get { return Children.At(4856u) as INode; }
		}
		public virtual int ResultAttributeFileNo
		{
			// Returns 0 when the key is missing or not an IInt. The setter still requires the
			// item.
			get { IInt iint = Params.At(4857u) as IInt; if (iint != null) return iint.Value;return 0; }
			set { (Params.At(4857u) as IInt).Value = value; }
		}
		public virtual string ResultAttributeFileName
		{
			get { return (Params.At(4858u) as IString).Value; }
			set { (Params.At(4858u) as IString).Value = value; }
		}
	}

	class OcrResultBaseImpl : RecoResultImpl, IOcrResultBase
	{
		public virtual int ResultOrcQuality
		{
			get { return (Params.At(2110u) as IInt).Value; }
			set { (Params.At(2110u) as IInt).Value = value; }
		}
		public virtual IOcrDetails OcrDetails
		{
			get { return Children.At(2111u) as IOcrDetails; }
		}
		public virtual IValueDetails ValueDetails
		{
			get { return Children.At(2112u) as IValueDetails; }
		}
	}

	class OcrResultImpl : OcrResultBaseImpl, IOcrResult
	{
		public virtual Cursor ResultParts
		{
			// Each read builds a new Cursor over Children for the "OcrResultPart" class context
			// taken from the application's factory database.
			get { return new Cursor(Children, ApplicationManager.Application.FactoryDatabase.GetClassContext("OcrResultPart")); }
		}
	}

	class PhraseResultImpl : RecoResultImpl, IPhraseResult
	{
		public virtual IOcrDetails OcrDetails
		{
			get { return Children.At(2111u) as IOcrDetails; }
		}
	}

	class BarcodeResultImpl : RecoResultImpl, IBarcodeResult
	{
		public virtual string BarcodeResultType
		{
			get { return (Params.At(5981u) as IString).Value; }
			set { (Params.At(5981u) as IString).Value = value; }
		}
	}
}
