using System;
using System.Runtime.InteropServices;
using BELRAVEL.Adapters;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Imaging;

namespace BELRAVEL
{
	/// <summary>
	/// Keeps the document, its active page, the configuration and its active field of a
	/// BELRAVELControl, hands them to the adapter that shows them, and raises the events of the
	/// control when they change or when the adapter commits a value.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class Controller : IController, IDataTypeCollector
	{
		private IDocument document;
		private IConfiguration configuration;
		private IField activeField;
		private IAdapter adapter;

		public event FieldValueChangedEventHandler FieldValueChanged;
		public event FieldActivatedEventHandler FieldActivated;
		public event FieldActivatingEventHandler FieldActivating;
		public event PageActivatedEventHandler PageActivated;
		public event ConfigurationChangedEventHandler ConfigurationChanged;
		public event DocumentChangedEventHandler DocumentChanged;

		public Controller(BELRAVELControl control, ImageControl imageControl)
		{
			StandardAdapter standardAdapter = new StandardAdapter(this, control, imageControl);
			standardAdapter.Committed += adapter_Committed;
			standardAdapter.Gestures += adapter_Gestures;
			adapter = standardAdapter;
		}

		#region IController Members
		/// <summary>
		/// A new document shows its first page; null clears the view.
		/// </summary>
		public IDocument Document
		{
			get { return document; }
			set
			{
				IDocument previous = document;
				document = value;
				ActivePage = document != null && document.Pages.Count > 0 ? document.Pages.First : null;
				DocumentChanged?.Invoke(this, new DocumentChangedEventArgs(previous, document));
			}
		}

		public IPage ActivePage
		{
			get { return adapter.ActivePage; }
			set
			{
				IPage previous = adapter.ActivePage;
				adapter.ActivePage = (Page)value;
				PageActivated?.Invoke(this, new PageActivatedEventArgs(previous, value));
			}
		}

		public void FirstPage()
		{
			if (document != null && document.Pages.Count > 0) ActivePage = document.Pages.First;
		}

		public void PrevPage()
		{
			MovePage(page => document.Pages.Prev(page));
		}

		public void NextPage()
		{
			MovePage(page => document.Pages.Next(page));
		}

		public void LastPage()
		{
			if (document != null && document.Pages.Count > 0) ActivePage = document.Pages.Last;
		}

		/// <summary>
		/// A new configuration starts without an active field.
		/// </summary>
		public IConfiguration Configuration
		{
			get { return configuration; }
			set
			{
				IConfiguration previous = configuration;
				configuration = value;
				ActiveField = null;
				ConfigurationChanged?.Invoke(this, new ConfigurationChangedEventArgs(previous, configuration));
			}
		}

		public IField ActiveField
		{
			get { return activeField; }
			set
			{
				IField previous = activeField;
				activeField = value;
				adapter.ActiveField = value;
				FieldActivated?.Invoke(this, new FieldActivatedEventArgs(previous, value));
			}
		}

		public void FirstField()
		{
			if (configuration != null && configuration.Fields.First != null) ActiveField = configuration.Fields.First;
		}

		/// <summary>
		/// A FieldActivating handler that sets Handled keeps the active field.
		/// </summary>
		public void PrevField()
		{
			MoveField(FieldActivatingDirection.Previous);
		}

		public void NextField()
		{
			MoveField(FieldActivatingDirection.Next);
		}

		public void LastField()
		{
			if (configuration != null && configuration.Fields.Last != null) ActiveField = configuration.Fields.Last;
		}

		public void RefreshPage()
		{
			adapter.ActivePage = adapter.ActivePage;
		}

		public void RefreshField()
		{
			adapter.ActiveField = activeField;
		}

		public void SetFieldValue(IField field, string textvalue)
		{
			FieldValueChanged?.Invoke(this, new FieldValueChangedEventArgs(field, textvalue, false));
		}

		public IAdapter Adapter
		{
			get { return adapter; }
			set { adapter = value; }
		}
		#endregion

		/// <summary>
		/// Sets one value of a field that gets several values at once (auto fill).
		/// </summary>
		public void SetFieldValue(IField field, string textvalue, int index, int count)
		{
			FieldValueChanged?.Invoke(this, new FieldValueChangedEventArgs(field, textvalue, false, index, count));
		}

		#region IDataTypeCollector Members
		public string[] GetDataTypeValues(IPage page, IDataType[] dataTypes)
		{
			return adapter.GetDataTypeValues(page, dataTypes);
		}

		public string FormatText(string text, IField field)
		{
			return adapter.FormatText(text, field);
		}
		#endregion

		private void MovePage(Func<IPage, IPage> step)
		{
			if (document == null || ActivePage == null) return;
			IPage page = step(ActivePage);
			if (page != null) ActivePage = page;
		}

		private void MoveField(FieldActivatingDirection direction)
		{
			if (configuration == null) return;
			FieldActivatingEventArgs args = new FieldActivatingEventArgs(direction);
			FieldActivating?.Invoke(this, args);
			if (args.Handled) return;
			IField field;
			if (activeField == null)
				field = direction == FieldActivatingDirection.Next ? configuration.Fields.First : configuration.Fields.Last;
			else
				field = direction == FieldActivatingDirection.Next ? configuration.Fields.Next(activeField) : configuration.Fields.Prev(activeField);
			if (field != null) ActiveField = field;
		}

		/// <summary>
		/// The adapter's value goes to the active field, with the words and lines it came from.
		/// </summary>
		private void adapter_Committed(object sender, CommittedEventArgs e)
		{
			if (activeField == null) return;
			FieldValueChangedEventArgs args = new FieldValueChangedEventArgs(activeField, e.Text, true, e.MouseZone)
			{
				ResultManager = e.ResultManager
			};
			FieldValueChanged?.Invoke(this, args);
		}

		/// <summary>
		/// Horizontal strokes turn the pages, vertical strokes move between the fields.
		/// </summary>
		private void adapter_Gestures(object sender, GestureEventArgs e)
		{
			switch (e.Gesture)
			{
				case GestureType.Left: PrevPage(); break;
				case GestureType.Right: NextPage(); break;
				case GestureType.Up: PrevField(); break;
				case GestureType.Down: NextField(); break;
			}
		}
	}

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class FieldActivatedEventArgs : EventArgs, IFieldActivatedEventArgs
	{
		public FieldActivatedEventArgs(IField previous, IField active)
		{
			PreviousField = previous;
			ActiveField = active;
		}

		public IField ActiveField { get; set; }

		public IField PreviousField { get; set; }
	}
}
