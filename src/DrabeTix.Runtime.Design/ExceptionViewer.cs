using System.Text;
using System.Windows.Forms;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Shows the exception that a result holds in place of its data: the exception node's text and
	/// each of its child nodes as "name: text".
	/// </summary>
	public class ExceptionViewer : UserControl
	{
		private readonly TextBox textBox = new TextBox();
		private DataPool dataPool;

		public ExceptionViewer()
		{
			this.textBox.Multiline = true;
			this.textBox.ReadOnly = true;
			this.textBox.ScrollBars = ScrollBars.Both;
			this.textBox.Dock = DockStyle.Fill;
			this.Controls.Add(this.textBox);
		}

		public DataPool DataPool
		{
			get { return this.dataPool; }
			set
			{
				this.dataPool = value;
				StringBuilder text = new StringBuilder();
				IDataNode exception = value == null ? null : DataPoolHelper.GetExceptionXmlNode(value);
				if (exception != null)
				{
					if (!string.IsNullOrEmpty(exception.Text) && exception.ChildNodes.Count == 0)
						text.AppendLine(exception.Text);
					foreach (IDataNode child in exception.ChildNodes)
						text.AppendLine(child.Name + ": " + child.Text);
				}
				this.textBox.Text = text.ToString();
			}
		}
	}
}
