/*
 * Describes a message to show, classified by a MessageEventType, with optional extras supplied by
 * its constructors: an input validator, a status panel index or a CafeException. The read-write
 * properties, such as Result, InputText, DefaultButton, Icon and MessageOption, can be filled in
 * after construction, so the same object can also carry the user's answer back.
 */
using System;
using System.Windows.Forms;

using AlraVia.Cafe;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Forms;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Events {
	public class MessageEvent : AbstractAppEvent {
		private MessageEventType type;
		private string text;
		private DialogResult result;
		private MessageBoxDefaultButton defaultButton;
		private MessageBoxIcon icon;
		private string inputText;
		private CafeException exception;
		private InputValidator validator;
		private MessageOption messageOption;
		private IView view;
		private bool showBeforeNextEvent;
		/// <summary>
		/// Defaults to 1; only the constructor that takes a panel changes it.
		/// </summary>
		private int panel = 1;
		private int indentLevelDiff;

		/// <summary>
		/// Each constructor sets the text and the type plus at most one extra; all other fields
		/// keep their default values.
		/// </summary>
		public MessageEvent(object sender, string text, MessageEventType type) : base(sender) {
			this.text = text; this.type = type;
		}

		public MessageEvent(object sender, string text, InputValidator validator, MessageEventType type) : base(sender) {
			this.text = text; this.validator = validator; this.type = type;
		}

		public MessageEvent(object sender, string text, int panel, MessageEventType type) : base(sender) {
			this.text = text; this.panel = panel; this.type = type;
		}

		public MessageEvent(object sender, string text, CafeException exception, MessageEventType type) : base(sender) {
			this.exception = exception; this.text = text; this.type = type;
		}

		public CafeException Exception { get { return exception; } }
		public MessageEventType Type { get { return type; } }
		public string Text { get { return text; } }
		public int Panel { get { return panel; } }
		public InputValidator InputValidator { get { return validator; } }
		public DialogResult Result { get { return result; } set { result = value; } }
		public MessageBoxDefaultButton DefaultButton { get { return defaultButton; } set { defaultButton = value; } }
		public MessageBoxIcon Icon { get { return icon; } set { icon = value; } }
		public string InputText { get { return inputText; } set { inputText = value; } }
		public MessageOption MessageOption { get { return messageOption; } set { messageOption = value; } }
		public IView View { get { return view; } set { view = value; } }
		public bool ShowBeforeNextEvent { get { return showBeforeNextEvent; } set { showBeforeNextEvent = value; } }
		/// <summary>
		/// Holds whatever signed difference a caller assigns; it starts at zero.
		/// </summary>
		public int IndentLevelDiff { get { return indentLevelDiff; } set { indentLevelDiff = value; } }
	}
}
