/*
 * A test progress action that walks the .tif files of a fixed folder and shows each image, its
 * path and an "i of n" count, pausing 800 ms per file. It stops early once cancelled and ends with
 * a message box.
 */
using DrabeTix.Runtime.Design;
using System.IO;
using System.Threading;
using System.Windows.Forms;
namespace DrabeTix.Art.Design;
internal class DummyAction : ProgressAction
{
	public DummyAction(IProgressDialog progressDialog) : base(progressDialog)
	{
		if (ProgressDialog != null)
			ProgressDialog.Caption = "DummyAction in progress";
	}

	public override void Start()
	{
		string folder = "D:\\dev\\dsp\\DSP2\\ModulesArt\\Tests\\InvoiceSitemap2";
		string[] files = Directory.GetFiles(folder, "*.tif");

		int i = 1;
		foreach (string file in files)
		{
			if (Stopped)
				break;
			BELRAVEL.Imaging.Image image = new BELRAVEL.Imaging.Image(file);
			ProgressDialog.Image = image;
			ProgressDialog.Line1 = file;
			ProgressDialog.Line2 = string.Format("{0} von {1}", i++, files.Length);
			ProgressDialog.Line3 = "Reading...";
			Thread.Sleep(800);
		}
		MessageBox.Show("Done");
	}

}
