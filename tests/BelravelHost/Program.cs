// Test helper: hosts the BELRAVEL control in a form, activates it as the WPF client does
// (RegisterBELRAVEL), loads a document through the provider's progress dialog and a field
// configuration, and prints what the control shows on each page and field, then closes.
using System;
using System.Windows.Forms;
using BELRAVEL;
using BELRAVEL.Data.Provider;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;
using Lorvidex.Infrastructure;

static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		BELRAVELControl control = new BELRAVELControl { Dock = DockStyle.Fill };
		Form form = new Form { Text = "BELRAVEL", Width = 600, Height = 500 };
		form.Controls.Add(control);
		try
		{
			RegisterBELRAVEL.RegisterControl(control);
			Console.WriteLine("activation: accepted");
		}
		catch (Exception e)
		{
			Console.WriteLine("activation: refused: " + e.GetType().Name + " " + e.Message);
		}
		Console.WriteLine("activated: " + BELRAVEL.Security.Activator.IsActivated());
		if (args.Length != 2)
		{
			Console.WriteLine("usage: BelravelHost <document file> <configuration.xml>");
			return 1;
		}
		form.Shown += (sender, e) =>
		{
			IDocument document = new Document();
			IProviderUIResult result = new ProviderUI().PrepareFile(new Provider(), args[0], ref document);
			Console.WriteLine("loaded: canceled={0} errors={1} pages={2}", result.IsCanceled, result.HasError, document.Pages.Count);
			foreach (IProviderUIException error in result.Exceptions)
			{
				Console.WriteLine("error: " + error.FileName + ": " + error.Exception);
			}
			Configuration configuration = new Configuration();
			configuration.Load(args[1]);
			control.Controller.Configuration = configuration;
			control.Controller.Document = document;
			control.Controller.FirstField();
			for (int i = 0; i < document.Pages.Count; i++)
			{
				Application.DoEvents();
				BELRAVEL.Imaging.Image image = control.ImageControl.Image;
				Console.WriteLine("page {0}: {1} image {2}, field {3}", document.Pages.IndexOf(control.Controller.ActivePage) + 1,
					control.Controller.ActivePage.Id, image == null ? "none" : image.Width + "x" + image.Height, control.Controller.ActiveField.Name);
				control.Controller.NextPage();
				control.Controller.NextField();
			}
			form.Close();
		};
		Application.Run(form);
		return 0;
	}
}
