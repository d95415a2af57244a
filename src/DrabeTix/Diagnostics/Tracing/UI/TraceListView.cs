using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DrabeTix.Diagnostics.Tracing.UI
{
	/// <summary>
	/// Shows the messages of one trace file, one row each; the Tag of a row is its TraceMessage,
	/// which TraceListViewDetails reads.
	/// </summary>
	public class TraceListView : ListView
	{
		/// <summary>
		/// The search of FindNext and FindPrevious; the FindDialog sets it.
		/// </summary>
		public FindFilter find = new FindFilter();

		public TraceListView()
		{
			View = View.Details;
			FullRowSelect = true;
			HideSelection = false;
			Columns.Add("DateTime");
			Columns.Add("TraceType");
			Columns.Add("Category");
			Columns.Add("Message");
		}

		/// <summary>
		/// Adds the messages of the trace file to the rows.
		/// </summary>
		public void Open(string fileName)
		{
			using (StreamReader reader = new StreamReader(fileName))
			{
				BeginUpdate();
				try
				{
					TraceMessage message;
					while ((message = TraceMessage.Parse(reader)) != null)
						Items.Add(CreateItem(message));
				}
				finally
				{
					EndUpdate();
				}
			}
		}

		/// <summary>
		/// One row of the message: the value of each column by the column's name.
		/// </summary>
		private ListViewItem CreateItem(TraceMessage message)
		{
			ListViewItem item = new ListViewItem();
			for (int i = 0; i < Columns.Count; i++)
			{
				string text = Columns[i].Text == "TraceType" ? message.TraceType.ToString() : message.GetValueOf(Columns[i].Text);
				if (i == 0)
					item.Text = text;
				else
					item.SubItems.Add(text);
			}
			item.Tag = message;
			return item;
		}

		/// <summary>
		/// Shows (adds at the end) or hides the column of that name; rows added later fill it.
		/// </summary>
		public void EnableColumn(string name, bool enable)
		{
			int index = -1;
			for (int i = 0; i < Columns.Count; i++)
				if (Columns[i].Text == name)
					index = i;
			if (enable && index < 0)
				Columns.Add(name);
			else if (!enable && index >= 0)
				Columns.RemoveAt(index);
		}

		/// <summary>
		/// The messages of the trace listener that pass this filter are added as rows.
		/// </summary>
		public Filter Filter { get; set; } = new Filter();

		/// <summary>
		/// Scrolls to each row that the trace listener adds.
		/// </summary>
		public bool AutoScroll { get; set; }

		/// <summary>
		/// The most rows kept (the oldest go first); 0 keeps all.
		/// </summary>
		public int MaxMessages { get; set; }

		/// <summary>
		/// This view has no tool bar or caption of its own; the flags are kept for the forms that set them.
		/// </summary>
		public bool ToolBarVisible { get; set; }

		public bool HeaderVisible { get; set; }

		/// <summary>
		/// Shows or hides the column headers.
		/// </summary>
		public bool ListViewHeaderVisible
		{
			get { return HeaderStyle != ColumnHeaderStyle.None; }
			set { HeaderStyle = value ? ColumnHeaderStyle.Clickable : ColumnHeaderStyle.None; }
		}

		/// <summary>
		/// The list itself, for the forms that set its header style.
		/// </summary>
		public ListView ListView
		{
			get { return this; }
		}

		/// <summary>
		/// The view's settings (scrolling, row limit, trace level) as an element of the document;
		/// FromXml reads them back.
		/// </summary>
		public XmlNode ToXml(XmlDocument doc)
		{
			XmlElement element = doc.CreateElement("TraceListView");
			element.SetAttribute("autoScroll", AutoScroll.ToString());
			element.SetAttribute("maxMessages", MaxMessages.ToString());
			element.SetAttribute("traceLevel", Filter.TraceLevel.ToString());
			return element;
		}

		public void FromXml(XmlNode node)
		{
			XmlElement element = (XmlElement)node;
			AutoScroll = bool.Parse(element.GetAttribute("autoScroll"));
			MaxMessages = int.Parse(element.GetAttribute("maxMessages"));
			Filter.TraceLevel = (TraceLevel)Enum.Parse(typeof(TraceLevel), element.GetAttribute("traceLevel"));
		}

		private TraceListener traceListener;

		/// <summary>
		/// The listener, joined to the root tracer, whose messages this view shows.
		/// </summary>
		public TraceListener TraceListener
		{
			get { return traceListener; }
			set
			{
				Tracer root = TraceManager.RootTracer as Tracer;
				if (traceListener != null)
				{
					traceListener.TraceMessage -= OnListenerMessage;
					if (root != null)
						root.Listeners.Remove(traceListener);
				}
				traceListener = value;
				if (traceListener != null)
				{
					traceListener.TraceMessage += OnListenerMessage;
					if (root != null && !DesignMode)
						root.Listeners.Add(traceListener);
				}
			}
		}

		private void OnListenerMessage(object sender, EventArgs e)
		{
			TraceMessage message = ((TraceMessageEventArgs)e).TraceMessage;
			if (Filter != null && !Filter.IsVisible(message, true))
				return;
			if (InvokeRequired)
			{
				if (IsHandleCreated)
					BeginInvoke(new AddTraceMessageDelegate(AddMessage), message);
			}
			else
				AddMessage(message);
		}

		private void AddMessage(TraceMessage message)
		{
			ListViewItem item = Items.Add(CreateItem(message));
			while (MaxMessages > 0 && Items.Count > MaxMessages)
				Items.RemoveAt(0);
			if (AutoScroll)
				item.EnsureVisible();
		}

		/// <summary>
		/// Removes the rows and keeps the columns.
		/// </summary>
		public new void Clear()
		{
			Items.Clear();
		}

		public bool FindNext()
		{
			return Find(1);
		}

		public bool FindPrevious()
		{
			return Find(-1);
		}

		/// <summary>
		/// Selects the first row after (step 1) or before (step -1) the selected one whose message
		/// matches the search; false when there is none.
		/// </summary>
		private bool Find(int step)
		{
			int index = SelectedIndices.Count > 0 ? SelectedIndices[0] : (step > 0 ? -1 : Items.Count);
			for (index += step; index >= 0 && index < Items.Count; index += step)
			{
				TraceMessage message = Items[index].Tag as TraceMessage;
				if (message != null && find.IsVisible(message))
				{
					SelectedItems.Clear();
					Items[index].Selected = true;
					Items[index].EnsureVisible();
					return true;
				}
			}
			return false;
		}
	}
}
