// Stand-in for the Infragistics text editor: a Windows Forms text box that raises ValueChanged
// when its text changes; its editor gives the selection start.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
	public class UltraTextEditor : TextBox, ISupportInitialize
	{
		public UltraTextEditor()
		{
			Editor = new EmbeddableEditor(this);
		}

		public bool AlwaysInEditMode { get; set; }
		public Appearance Appearance { get; set; }
		public EmbeddableEditor Editor { get; private set; }

		public event EventHandler ValueChanged;

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>The editing part of an editor control: its text selection.</summary>
	public class EmbeddableEditor
	{
		private readonly TextBox box;

		internal EmbeddableEditor(TextBox box)
		{
			this.box = box;
		}

		public int SelectionStart { get { return box.SelectionStart; } set { box.SelectionStart = value; } }
	}
}
