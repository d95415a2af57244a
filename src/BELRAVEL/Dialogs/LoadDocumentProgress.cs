using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BELRAVEL.Data.Provider;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Dialogs
{
	/// <summary>
	/// The modal progress of ProviderUI: once shown it hands each file or data item to the
	/// provider, which appends its pages to the document, and collects the exceptions by file
	/// name. It closes with OK when all items are done, with Cancel when the user cancelled.
	/// </summary>
	internal class LoadDocumentProgress : Form
	{
		private IDocument document;
		private readonly ProgressBar progressBar = new ProgressBar();
		private readonly Label labelFile = new Label();
		private readonly Button buttonCancel = new Button();
		private readonly List<KeyValuePair<string, Exception>> exceptions = new List<KeyValuePair<string, Exception>>();

		public LoadDocumentProgress(IDocument document)
		{
			this.document = document;
			Text = Lannevia.Version.Product.Name;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			ClientSize = new Size(360, 96);
			labelFile.SetBounds(12, 10, 336, 18);
			progressBar.SetBounds(12, 32, 336, 18);
			buttonCancel.SetBounds(273, 60, 75, 25);
			buttonCancel.Text = "Cancel";
			buttonCancel.Click += (sender, e) => Canceled = true;
			Controls.AddRange(new Control[] { labelFile, progressBar, buttonCancel });
		}

		public IProvider Provider { get; set; }

		public string[] Files { get; set; }

		public IProviderDataList ProviderDataList { get; set; }

		public bool Cancable
		{
			get { return buttonCancel.Visible; }
			set { buttonCancel.Visible = value; }
		}

		public bool ShowProgress
		{
			get { return progressBar.Visible; }
			set { progressBar.Visible = value; }
		}

		/// <summary>The culture the provider runs in.</summary>
		public CultureInfo CultureInfo { get; set; }

		public bool Canceled { get; private set; }

		public IEnumerable<KeyValuePair<string, Exception>> Exceptions => exceptions;

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			if (CultureInfo != null)
			{
				Thread.CurrentThread.CurrentCulture = CultureInfo;
			}
			try
			{
				if (Files != null)
				{
					Load(Files.Length, index => Files[index], index => Provider.PrepareFile(Files[index], ref document));
				}
				if (ProviderDataList != null)
				{
					Load(ProviderDataList.Count, index => ((IProviderData)ProviderDataList[index]).FileName,
						index => ((Provider)Provider).PrepareData(((IProviderData)ProviderDataList[index]).Data, ref document, ((IProviderData)ProviderDataList[index]).FileName));
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
			DialogResult = Canceled ? DialogResult.Cancel : DialogResult.OK;
		}

		private void Load(int count, Func<int, string> name, Action<int> prepare)
		{
			progressBar.Maximum = Math.Max(count, 1);
			progressBar.Value = 0;
			for (int index = 0; index < count && !Canceled; index++)
			{
				labelFile.Text = Path.GetFileName(name(index) ?? string.Empty);
				Application.DoEvents();
				try
				{
					prepare(index);
				}
				catch (Exception exception)
				{
					exceptions.Add(new KeyValuePair<string, Exception>(name(index), exception));
				}
				progressBar.Value = index + 1;
			}
		}
	}
}
