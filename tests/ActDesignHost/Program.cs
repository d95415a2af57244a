// Test helper: a workbench for the classification design screens (161). In the suite the IDE
// plug-in of group L (143) is the workbench and calls the ActManager; here a form with tabs is.
// It sets up a module's parameters (repository on an SQL Server that refuses, as none runs here),
// opens the screens as the module manager creates them, then asks the manager for the analysis,
// which reads the repository, prints each editor and message box, and closes.
using System;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Act.Design;
using DrabeTix.Act.Engine;

class Workbench : Form, IWorkbench
{
	private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

	public Workbench()
	{
		Text = "ACT workbench";
		Size = new Size(900, 650);
		Controls.Add(tabs);
	}

	public void AddEditor(Control control, string name, string sitemapName, string moduleName, object image)
	{
		TabPage page = new TabPage(name) { Name = name };
		control.Dock = DockStyle.Fill;
		page.Controls.Add(control);
		tabs.TabPages.Add(page);
		tabs.SelectedTab = page;
		Application.DoEvents();
		Console.WriteLine("editor: {0} ({1}) of {2}/{3}, {4}x{5}, icon {6}", name, control.GetType().Name, sitemapName, moduleName,
			control.Width, control.Height, image is Icon ? ((Icon)image).Width + "px" : "none");
	}

	public void RemoveEditor(string name)
	{
		tabs.TabPages.RemoveByKey(name);
		Console.WriteLine("removed: " + name);
	}

	public event EventHandler<EditorEventArgs> EditorClosed;
}

static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		ParameterSerializer parameters = new ParameterSerializer();
		parameters.ComputerName = "127.0.0.1,1";
		parameters.ComputerConnection.InstanceName = "";
		parameters.ComputerConnection.DatabaseName = "ACT";
		parameters.LoginUser = "sa";
		parameters.RepositoryName = "Samples";
		parameters.Initialize("Classify", args.Length > 0 ? args[0] : Environment.CurrentDirectory);

		Workbench workbench = new Workbench();
		ActManager manager = new ActManager(null);
		manager.Workbench = workbench;
		ActEngine engine = manager.InitModuleManager("Invoices", parameters);
		Console.WriteLine("engine: module {0}, classifier initialized {1}", engine.Parameters.ModuleName, engine.IndexHolder.ClassifierInitialized);

		// A message box of the screens is reported and closed, as a user would.
		Timer closer = new Timer { Interval = 300 };
		closer.Tick += delegate
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form != workbench && form.Modal)
				{
					Console.WriteLine("dialog: {0}: {1}", form.Text, string.Join(" ", Texts(form)).Trim());
					form.Close();
					break;
				}
			}
		};
		workbench.Shown += delegate
		{
			closer.Start();
			Open(workbench, "Analysis", () => new DrabeTix.Act.Design.Analysis.Analyze(engine, false));
			Open(workbench, "Training", () => new DrabeTix.Act.Design.Training.Training(engine));
			Open(workbench, "Classes", () => new ClassView(engine, false));
			Open(workbench, "Repository", () => new RepositoryEditor(engine));
			manager.ViewClasses("Invoices", parameters);
			manager.ShowSamples("Invoices", parameters);
			manager.Analyze("Invoices", parameters);
			manager.SitemapClose("Invoices");
			workbench.Close();
		};
		Application.Run(workbench);
		return 0;
	}

	static void Open(Workbench workbench, string name, Func<Control> create)
	{
		try
		{
			workbench.AddEditor(create(), name, "Invoices", "Classify", null);
		}
		catch (Exception e)
		{
			Console.WriteLine("not opened: {0}: {1}: {2}", name, e.GetType().Name, e.Message.Split('\n')[0]); if (Environment.GetEnvironmentVariable("ACT_HOST_TRACE") != null) Console.WriteLine(e);
		}
	}

	static string[] Texts(Control control)
	{
		System.Collections.Generic.List<string> texts = new System.Collections.Generic.List<string>();
		foreach (Control child in control.Controls)
		{
			if (child.Text.Length > 0)
				texts.Add(child.Text.Replace('\n', ' '));
			texts.AddRange(Texts(child));
		}
		return texts.ToArray();
	}
}
