using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Views;

namespace Enterprise.Tests
{
	/// <summary>
	/// The host that a Cafe application supplies: a root controller naming the configuration and
	/// creating the main controller and main form. It runs the startup steps of Run without the
	/// message loop, so a test can work the opened screens.
	/// </summary>
	public class CafeTestApplication : CafeRootController
	{
		private readonly string configFile;

		public CafeTestApplication(string configFile)
		{
			this.configFile = configFile;
		}

		public override string ApplicationName { get { return "Cafe Test"; } }

		protected override string ConfigFilePathName { get { return configFile; } }

		protected override string PluginsFolderPathName { get { return Path.Combine(Path.GetDirectoryName(configFile), "Plugins"); } }

		public override CafeMainController CreateMainController(AppState appState)
		{
			return new CafeMainController(appState, this);
		}

		protected override CafeMainForm CreateMainForm(CafeMainController mainController, ISplashView splashView)
		{
			MainForm = new CafeMainForm(mainController, splashView);
			return MainForm;
		}

		public CafeMainForm MainForm { get; private set; }

		/// <summary>The steps of Run before the message loop; false when the app controllers did not connect.</summary>
		public bool Start(string[] args)
		{
			ParseCommandLine(args);
			LoadConfiguration();
			SetupStaticControllers();
			if (!ConnectAppControllers())
				return false;
			SetupAreas();
			return true;
		}

		/// <summary>
		/// Writes a configuration with one application controller (a library) whose books are
		/// listed in the list area and shown one by one in the properties area; returns its path.
		/// </summary>
		public static string WriteConfig(string folder, string libraryXml)
		{
			string libraryFile = Path.Combine(folder, "library.xml");
			File.WriteAllText(libraryFile, libraryXml);
			string config = Path.Combine(folder, "cafe.config.xml");
			string tests = typeof(CafeTestAppController).Assembly.GetName().Name;
			File.WriteAllText(config,
				"<DocModeler version='16.1.0'><ControllerDescriptor><ClassName>root</ClassName><Children>" +
				"<ControllerDescriptor LibraryFile='" + libraryFile + "'><Id>library</Id><ClassName>" + typeof(CafeTestAppController).FullName + "</ClassName>" +
				"<AssemblyName>" + tests + "</AssemblyName><DisplayName>Library</DisplayName><DisplayType>TreeView</DisplayType>" +
				View("AlraVia.Cafe.Views.CafeListView", "Library", "List") +
				"<Children><ControllerDescriptor><Id>books</Id><PropertyName>Books</PropertyName>" +
				"<ClassName>AlraVia.Cafe.Controllers.GenericXmlModelItemCollectionController</ClassName><AssemblyName>PrivaRio</AssemblyName>" +
				"<DisplayName>Books</DisplayName><DisplayType>TreeView</DisplayType>" + View("AlraVia.Cafe.Views.CafeListView", "Books", "List") +
				"<Children><ControllerDescriptor><Id>book</Id><ClassName>AlraVia.Cafe.Controllers.AbstractController</ClassName><AssemblyName>PrivaRio</AssemblyName>" +
				"<DisplayName>Book</DisplayName>" + View("AlraVia.Cafe.Views.BasePropertyView", "Book", "Properties") +
				"</ControllerDescriptor></Children></ControllerDescriptor></Children>" +
				"</ControllerDescriptor></Children></ControllerDescriptor></DocModeler>");
			return config;
		}

		private static string View(string className, string title, string area)
		{
			return "<ViewDescriptors><ViewDescriptor><ClassName>" + className + "</ClassName><AssemblyName>PrivaRio</AssemblyName>" +
				"<ViewTitle>" + title + "</ViewTitle><AreaType>" + area + "</AreaType></ViewDescriptor></ViewDescriptors>";
		}

		/// <summary>An X display for the window tests: the given one, or a private Xvfb started once.</summary>
		public static void EnsureDisplay()
		{
			if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
				return;
			int number = 90 + Process.GetCurrentProcess().Id % 100;
			while (File.Exists("/tmp/.X" + number + "-lock"))
				number++;
			// The server is stopped once this test process has gone.
			string script = "Xvfb :" + number + " -screen 0 1280x1024x24 -nolisten tcp & x=$!; " +
				"while kill -0 " + Process.GetCurrentProcess().Id + " 2>/dev/null; do sleep 1; done; kill $x";
			Process.Start(new ProcessStartInfo("sh", "-c \"" + script + "\"") { UseShellExecute = false });
			for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + number); i++)
				System.Threading.Thread.Sleep(100);
			Environment.SetEnvironmentVariable("DISPLAY", ":" + number);
		}
	}

	/// <summary>The application controller of the test library: it loads the library file named in its descriptor.</summary>
	public class CafeTestAppController : AbstractAppController
	{
		public CafeTestAppController(IModel model, IModelItem modelItem, AppState appState, ControllerDescriptor descriptor, IController parent)
			: base(model, modelItem, appState, descriptor, parent)
		{
		}


		public override AppControllerLoginResult Login(Dictionary<string, string> commandLineArguments)
		{
			ModelItem = CafeTestLibrary.Load(File.ReadAllText(Descriptor.GetXmlAttributeValue("LibraryFile")));
			return AppControllerLoginResult.Success;
		}
	}
}
