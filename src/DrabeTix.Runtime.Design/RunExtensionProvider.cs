using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DrabeTix.Runtime.Yn;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// A source the designer takes test documents from. Its ToString is the suffix of the
	/// "command:RunDocument." and "command:AddInput." commands.
	/// </summary>
	public class RunExtensionItem
	{
		private readonly string name;

		public RunExtensionItem(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Lets the user pick documents, starting in the project's folder; an input item for each.
		/// </summary>
		public virtual List<InputItem> GetInputItems(string basePath)
		{
			List<InputItem> items = new List<InputItem>();
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Multiselect = true;
				dialog.InitialDirectory = basePath;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					foreach (string file in dialog.FileNames)
					{
						items.Add(new InputItem(Path.GetFileName(file), Path.GetFileName(file), file));
					}
				}
			}
			return items;
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>
	/// The document sources of the designer's run and add-document commands; the file system
	/// comes first.
	/// </summary>
	public static class RunExtensionProvider
	{
		public static List<RunExtensionItem> GetRunExtensions()
		{
			return new List<RunExtensionItem> { new RunExtensionItem("File") };
		}
	}
}
