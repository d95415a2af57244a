// Stand-in for the native extraction kernel (see KernelNodes.cs): the application singleton, its
// factory and resource databases, the operator libraries and the work items. The operators are the
// kernel's native ones in name and parameters only: the imaging operators hand the image on
// unchanged and the logo operator recognises nothing, because no imaging or recognition engine
// stands behind them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace DrabeTix.IdsKernel
{
	internal class KernelApplication : KernelNode, IApplication
	{
		/// <summary>The running kernel; set by idis_init, cleared by idis_term.</summary>
		internal static KernelApplication Current;

		public KernelApplication() : base(null)
		{
			Name = "Application";
			Factory = new KernelFactoryDatabase();
			Resources = new KernelResourceDatabase(Factory);
		}

		internal KernelFactoryDatabase Factory { get; }
		internal KernelResourceDatabase Resources { get; }
		public IFactoryDatabase FactoryDatabase { get { return Factory; } }
		public IResourceDatabase ResourceDatabase { get { return Resources; } }
		public IItem SelectedItem { get; internal set; }
		public IProject Project { get { return null; } }
		public IVersionDatabase VersionDatabase { get { return null; } }
		public IFileDatabase FileDatabase { get { return null; } }
		public bool LockKernelEvents { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
		internal bool InfoConnected { get; private set; }
		public void connectInfo() { InfoConnected = true; }
		public void disconnectInfo() { InfoConnected = false; }

		/// <summary>Projects are run by the kernel's project engine, which this stand-in does not have.</summary>
		public IProject LoadProject(string path) { throw new Exceptions.Exception("The stand-in kernel has no project engine: " + path); }
		public IProject CreateIndexProject() { throw new Exceptions.Exception("The stand-in kernel has no project engine."); }
	}

	/// <summary>Creates kernel objects by class name or id; libraries add their classes when loaded.</summary>
	internal class KernelFactoryDatabase : KernelNode, IFactoryDatabase
	{
		private readonly List<KernelClassContext> classes = new List<KernelClassContext>();

		public KernelFactoryDatabase() : base(null)
		{
			Name = "FactoryDatabase";
			Register("Item", null, c => new KernelItem(c));
			Register("Node", "Item", c => new KernelNode(c));
			Register("Int", "Item", c => new KernelInt(c));
			Register("Float", "Item", c => new KernelFloat(c));
			Register("Bool", "Item", c => new KernelBool(c));
			Register("String", "Item", c => new KernelString(c));
			Register("Path", "Item", c => new KernelPath(c));
			Register("Dir", "Path", c => new KernelDir(c));
			Register("Box", "Item", c => new KernelBox(c));
			Register("StringVector", null, c => new KernelStringVector(c));
			Register("WorkItem", "Node", c => new KernelWorkItem(c));
			Register("ImageWorkItem", "WorkItem", c => new KernelWorkItem(c));
			Register("Operator", "Node", c => new KernelOperator(c));
		}

		internal void Register(string className, string baseClass, Func<IClassContext, IObject> create, string factoryId = "idskernel")
		{
			if (GetClassContext(className) != null) return;
			classes.Add(new KernelClassContext(className, (uint)classes.Count + 1, GetClassContext(baseClass), factoryId, create));
		}

		internal void Unregister(string factoryId) { classes.RemoveAll(c => c.FactoryId == factoryId); }

		public IObject Create(int Id) { return Create(GetClassFactory(Id), "#" + Id); }
		public IObject Create(string ClassName) { return Create(GetClassFactory(ClassName), ClassName); }
		public IFactory GetClassFactory(int ClSID) { return (KernelClassContext)GetClassContext(ClSID); }
		public IFactory GetClassFactory(string ClassName) { return (KernelClassContext)GetClassContext(ClassName); }
		public IClassContext GetClassContext(int ClSID) { return classes.FirstOrDefault(c => c.Id == (uint)ClSID); }
		public IClassContext GetClassContext(string ClassName) { return classes.FirstOrDefault(c => c.ClassName == ClassName); }

		private static IObject Create(IFactory factory, string className)
		{
			if (factory == null) throw new Exceptions.Exception("No factory creates the class " + className + ".");
			return factory.Create();
		}
	}

	/// <summary>Loads operator libraries by name; the known ones register their operator classes.</summary>
	internal class KernelResourceDatabase : KernelNode, IResourceDatabase
	{
		private readonly KernelFactoryDatabase factory;
		private readonly Dictionary<uint, string> strings = new Dictionary<uint, string>();

		public KernelResourceDatabase(KernelFactoryDatabase factory) : base(null)
		{
			Name = "ResourceDatabase";
			this.factory = factory;
		}

		public ILibrary loadLibrary(string Name)
		{
			var library = (KernelLibrary)Children[Name] ?? (KernelLibrary)Children.Add(new KernelLibrary(factory));
			library.loadLibrary(Name);
			return library;
		}

		public string loadString(uint Id) { return strings.TryGetValue(Id, out string text) ? text : string.Empty; }
		public Icon loadIcon(uint Id) { return null; }
		public Icon loadIcon(uint Id, int cxDesired, int cyDesired) { return null; }
	}

	internal class KernelLibrary : KernelNode, ILibrary
	{
		private readonly KernelFactoryDatabase factory;

		public KernelLibrary(KernelFactoryDatabase factory) : base(null) { this.factory = factory; }

		public void loadLibrary(string Name)
		{
			switch (Name)
			{
				case "DrabeTix.Extraction.Operator.ImagingAS":
					factory.Register("DespecleOperator", "Operator", c => new KernelImageOperator(c, "Width", "Height"), Name);
					factory.Register("MorphologyOperator", "Operator", c => new KernelImageOperator(c, "Horizontal", "Vertical", "Type"), Name);
					factory.Register("OuterRectangleOperator", "Operator", c => new KernelImageOperator(c, "Width", "Height").WithBool("RemoveEdgeObjects"), Name);
					break;
				case "DrabeTix.Extraction.Operator.Logo":
					factory.Register("LogoOperator", "Operator", c => new KernelLogoOperator(c), Name);
					break;
				default:
					throw new Exceptions.Exception("Library " + Name + " not found.");
			}
			this.Name = Name;
		}

		public void freeLibrary() { factory.Unregister(Name); }
	}

	internal class KernelStringVector : KernelObject, IStringVector
	{
		private readonly List<string> strings = new List<string>();

		public KernelStringVector(IClassContext classContext) : base(classContext) {}

		public void add(uint Id, [MarshalAs(UnmanagedType.U1)] bool Notify) { add(KernelApplication.Current.ResourceDatabase.loadString(Id)); }
		public void add(uint Id) { add(Id, true); }
		public void add(string Text, [MarshalAs(UnmanagedType.U1)] bool Notify) { strings.Add(Text); }
		public void add(string Text) { add(Text, true); }
		public uint Count { get { return (uint)strings.Count; } }
		public string at(uint Index) { return strings[(int)Index]; }
		public void change(uint Index, string value, [MarshalAs(UnmanagedType.U1)] bool Notify) { strings[(int)Index] = value; }
		public void change(uint Index, string value) { change(Index, value, true); }
		public void clear() { strings.Clear(); }
		public bool Empty { [return: MarshalAs(UnmanagedType.U1)] get { return strings.Count == 0; } }
		public void destroy() { Release(); }
		public System.Collections.IEnumerator GetEnumerator() { return strings.GetEnumerator(); }
	}

	/// <summary>An image work item: the image handle of the imaging library, or a file it was loaded from.</summary>
	internal class KernelWorkItem : KernelNode, IImageWorkItem
	{
		public KernelWorkItem(IClassContext classContext) : base(classContext) {}

		private IntPtr imgLibHandle;

		/// <summary>The image library's handle; its image (which the image library stand-in keeps in
		/// the application domain's data "ImgLib.Handle.&lt;n&gt;") sets the size and resolution.</summary>
		public IntPtr ImgLibHandle
		{
			get { return imgLibHandle; }
			set
			{
				imgLibHandle = value;
				if (!(AppDomain.CurrentDomain.GetData("ImgLib.Handle." + value) is Image image)) return;
				Width = image.Width;
				Height = image.Height;
				XResolution = (int)Math.Round(image.HorizontalResolution);
				YResolution = (int)Math.Round(image.VerticalResolution);
			}
		}
		public string FileName { get; set; }
		public string WafFile { get; set; }
		public int XResolution { get; private set; }
		public int YResolution { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public INode GetLayoutWorkItem(int layoutMode) { return null; }

		/// <summary>Reads the size and resolution of an image file.</summary>
		public void LoadFile(string fileName)
		{
			using (var image = Image.FromFile(fileName))
			{
				Width = image.Width;
				Height = image.Height;
				XResolution = (int)Math.Round(image.HorizontalResolution);
				YResolution = (int)Math.Round(image.VerticalResolution);
			}
			FileName = fileName;
		}

		public void StoreFile(string fileName) { File.Copy(FileName, fileName, true); }
		public void Load() { LoadFile(FileName); }
		public void Clear() { ImgLibHandle = IntPtr.Zero; FileName = WafFile = null; Width = Height = XResolution = YResolution = 0; }
		public void Destroy() { destroy(); }

		public void CopyTo(IImageWorkItem Destination)
		{
			var destination = (KernelWorkItem)Destination;
			destination.ImgLibHandle = ImgLibHandle;
			destination.FileName = FileName;
			destination.WafFile = WafFile;
			destination.Width = Width;
			destination.Height = Height;
			destination.XResolution = XResolution;
			destination.YResolution = YResolution;
		}

		public XmlDocument ToXml()
		{
			var document = new XmlDocument();
			XmlElement root = document.CreateElement("WorkItem");
			root.SetAttribute("Name", Name);
			foreach (object item in Params)
			{
				if (!(item is IParam param)) continue;
				XmlElement element = document.CreateElement("Param");
				element.SetAttribute("Name", param.Name);
				element.SetAttribute("Value", param.Display);
				root.AppendChild(element);
			}
			document.AppendChild(root);
			return document;
		}
	}

	/// <summary>An operator with the kernel's common parameters (2000-2009) and its own.</summary>
	internal class KernelOperator : KernelNode, IOperator
	{
		public KernelOperator(IClassContext classContext) : base(classContext)
		{
			Name = classContext?.ClassName ?? "Operator";
			AddParam(2000, "Diagnostics", new KernelBool(null));
			AddParam(2001, "Comment", new KernelString(null));
			AddParam(2002, "Time", new KernelInt(null));
			AddParam(2003, "CallCounter", new KernelInt(null));
			AddParam(2004, "UserDiagnostics", new KernelInt(null));
			AddParam(2005, "InitDone", new KernelBool(null));
			AddParam(2007, "TimeInit", new KernelInt(null));
			AddParam(2008, "TimeCheck", new KernelInt(null));
			AddParam(2009, "TimeOCR", new KernelInt(null));
		}

		public bool ParamDiagnostics { [return: MarshalAs(UnmanagedType.U1)] get { return Bool(2000).Value; } [param: MarshalAs(UnmanagedType.U1)] set { Bool(2000).Value = value; } }
		public string ParamComment { get { return ((IString)Params.At(2001u)).Value; } set { ((IString)Params.At(2001u)).Value = value; } }
		public TimeSpan ParamTime { get { return TimeSpan.FromTicks(Int(2002).Value * 10L); } }
		public TimeSpan ParamTimeInit { get { return TimeSpan.FromTicks(Int(2007).Value * 10L); } }
		public TimeSpan ParamTimeCheck { get { return TimeSpan.FromTicks(Int(2008).Value * 10L); } }
		public TimeSpan ParamTimeOCR { get { return TimeSpan.FromTicks(Int(2009).Value * 10L); } }
		public int ParamCallCounter { get { return Int(2003).Value; } }
		public int ParamUserDiagnostics { get { return Int(2004).Value; } set { Int(2004).Value = value; } }

		public ISelector Selector { get; private set; }
		public void createSelector() { }

		[return: MarshalAs(UnmanagedType.U1)]
		public bool checkRequirement(IStringVector messages, [MarshalAs(UnmanagedType.U1)] bool stop)
		{
			Stopwatch watch = Stopwatch.StartNew();
			bool ok = CheckRequirement(messages, stop);
			Int(2008).Value = Microseconds(watch);
			return ok;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public bool checkRequirement(IStringVector messages) { return checkRequirement(messages, true); }

		public void init()
		{
			Stopwatch watch = Stopwatch.StartNew();
			Bool(2005).Value = true;
			Int(2007).Value = Microseconds(watch);
		}

		public void term() { Bool(2005).Value = false; }

		/// <summary>Runs the operator on the input; the result work item goes under resultNode.</summary>
		public IWorkItem work(IWorkItem inputWorkItem, INode resultNode)
		{
			Stopwatch watch = Stopwatch.StartNew();
			IWorkItem result = Work(inputWorkItem);
			resultNode?.Children.Add(result);
			Int(2003).Value = Int(2003).Value + 1;
			Int(2002).Value = Microseconds(watch);
			return result;
		}

		protected virtual bool CheckRequirement(IStringVector messages, bool stop) { return true; }

		protected virtual IWorkItem Work(IWorkItem input)
		{
			var result = (KernelWorkItem)KernelApplication.Current.FactoryDatabase.Create("ImageWorkItem");
			(input as IImageWorkItem)?.CopyTo(result);
			result.Name = Name;
			return result;
		}

		internal KernelOperator WithBool(string name) { AddParam(0, name, new KernelBool(null)); return this; }
		protected IInt Int(uint luid) { return (IInt)Params.At(luid); }
		protected IBool Bool(uint luid) { return (IBool)Params.At(luid); }
		private static int Microseconds(Stopwatch watch) { return (int)(watch.Elapsed.Ticks / 10); }
	}

	/// <summary>Despeckle, morphology and outer rectangle: named integer parameters, the image handed on as it is.</summary>
	internal class KernelImageOperator : KernelOperator
	{
		public KernelImageOperator(IClassContext classContext, params string[] intParams) : base(classContext)
		{
			foreach (string name in intParams) AddParam(0, name, new KernelInt(null));
		}
	}

	/// <summary>The logo operator: a zone, thresholds and the logo directory, which must exist.</summary>
	internal class KernelLogoOperator : KernelOperator
	{
		public KernelLogoOperator(IClassContext classContext) : base(classContext)
		{
			AddParam(0, "Zone", new KernelBox(null));
			AddParam(0, "MinConfidence", new KernelInt(null, 50));
			AddParam(0, "RotTolerance", new KernelInt(null, 10));
			AddParam(0, "Directory", new KernelDir(null));
		}

		protected override bool CheckRequirement(IStringVector messages, bool stop)
		{
			string directory = ((IDir)Params["Directory"]).Value;
			if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory)) return true;
			messages.add("Logo directory \"" + directory + "\" not found.");
			return false;
		}

		/// <summary>Without a recognition engine no logo is found: State "empty", no name, confidence 0.</summary>
		protected override IWorkItem Work(IWorkItem input)
		{
			var result = (KernelWorkItem)base.Work(input);
			result.AddParam(0, "State", new KernelString(null, "empty"));
			result.AddParam(0, "Value", new KernelString(null, ""));
			result.AddParam(2127, "Confidence", new KernelInt(null));
			result.AddParam(7011, "Angle", new KernelFloat(null));
			return result;
		}
	}
}
