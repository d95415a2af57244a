using System.Text;
using System.Windows.Forms;

namespace AlraVia.Cafe.Options
{
	/// <summary>
	/// Holds message options data relating to a single message.
	/// </summary>
	public class MessageOption : AbstractOption
	{
		private AlraVia.Cafe.Events.MessageEventType messageEventType;
		private string location = "";
		private string messageEventTypeText="";
        /// <summary>
        /// Constructor.
        /// </summary>
		public MessageOption(string messageName, AlraVia.Cafe.Events.MessageEventType messageEventType, string location, string messageText)
		{
			this.messageEventType = messageEventType;
			this.text = messageText;
			this.type = typeof(int);
			// 1 means show the message; ShowMessage and Available read the same value.
			this.optionValue = 1;
            // The id is "MessageOption" followed by the message name, e.g. "MessageOptionSave".
            this.id = "MessageOption" + messageName;
			this.formClassName = "AlraVia.Cafe.Options.MessageOptionsForm";
			this.formAssemblyName = "IXCafe";
			this.location = location;
			switch (messageEventType)
			{
				case AlraVia.Cafe.Events.MessageEventType.Information : 
					this.messageEventTypeText = IXCafe.GetString("MessageEventType.Information.Text");
					break;
				case AlraVia.Cafe.Events.MessageEventType.UserWarning : 
					this.messageEventTypeText = IXCafe.GetString("MessageEventType.UserWarning.Text");
					break;
				case AlraVia.Cafe.Events.MessageEventType.YesNo : 
					this.messageEventTypeText = IXCafe.GetString("MessageEventType.YesNo.Text");
					break;
				case AlraVia.Cafe.Events.MessageEventType.YesNoCancel : 
					this.messageEventTypeText = IXCafe.GetString("MessageEventType.YesNoCancel.Text");
					break;
				// Other event types have no label text.
				default :
					this.messageEventTypeText = "";
					break;
			}
		}

		/// <summary>
		/// Specifies whether this option is available.
		/// </summary>
		public override bool Available 
		{
			// Available is true exactly when the message is switched off (value 0), the opposite
			// of ShowMessage.
			get
			{
 				// Return whether this option is available.
				return (int)this.Value == 0 ? true : false;
			}
		}

		/// <summary>
		/// Gets the location (where used) information.
		/// </summary>
		public string Location
		{
			get{ return this.location;}
		}

		/// <summary>
		/// Gets the message event type text.
		/// </summary>
		public string MessageEventTypeText
		{
			get{ return this.messageEventTypeText;}
		}

 		/// <summary>
		/// Gets or sets whether to show the message.
		/// </summary>
		public bool ShowMessage
		{
			get
			{
				// Any non-zero value counts as shown; the value must be an int or the cast throws.
				return (int)this.Value == 0 ? false : true;
			}
			set
			{
				// Set whether to show the message.
				this.Value = value ? 1 : 0;
			}
		}
	}
}
