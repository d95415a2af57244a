using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// The test run of the test documents view: runs each document through the project's sitemap (with
	/// the designers' unsaved settings) and shows its outcome in its row.
	/// </summary>
	public class ProcessInputItemsAction : ProgressAction
	{
		private readonly List<InputListViewItem> items;
		private readonly SitemapProject project;
		private readonly SystemConfiguration configuration;

		public ProcessInputItemsAction(List<InputListViewItem> items, IProgressDialog progressDialog,
			SitemapProject project, SystemConfiguration configuration)
			: base(progressDialog)
		{
			if (this.ProgressDialog != null)
				this.ProgressDialog.Caption = "Sitemap in progress";
			this.items = items;
			this.project = project;
			this.configuration = configuration;
		}

		/// <summary>Stopping takes effect between documents.</summary>
		public override void Start()
		{
			SitemapProvider provider = this.project.GetSitemapProvider(this.configuration);
			int i = 1;
			foreach (InputListViewItem item in this.items)
			{
				if (Stopped)
					return;
				// A data pool made in the data pool wizard has no image to show.
				ImageSource image = item.InputItem.GetImageSource();
				if (image != null)
					SetImageSource(image, i, this.items.Count);
				i++;
				provider.Provide(item.InputItem);
				item.RefreshItem();
			}
		}
	}
}
