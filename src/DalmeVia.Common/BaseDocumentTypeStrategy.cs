using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
	/// <summary>
	/// The kind of document an output channel takes in (invoice, order, a generic document...):
	/// its country and cultures, the learning and user rights of the validation, and the step that
	/// fills the channel's fields.
	/// </summary>
	[Serializable]
	public abstract class BaseDocumentTypeStrategy
	{
		/// <summary>
		/// Display name of the document type.
		/// </summary>
		public virtual string Name { get { return GetType().Name; } }

		public Country Country { get; set; }

		/// <summary>
		/// Space separated cultures the values are read in, for example "de-DE en-GB".
		/// </summary>
		public string Cultures { get; set; } = string.Empty;

		/// <summary>
		/// Culture the validation shows values in; empty for the cultures' first.
		/// </summary>
		public string DisplayCulture { get; set; } = string.Empty;

		public virtual bool SupervisedLearning { get; set; }

		public bool AllowTrainingForUsers { get; set; }

		public bool AllowRejectForUsers { get; set; } = true;

		/// <summary>
		/// The settings page of the document type, or null when it has none.
		/// </summary>
		public virtual Control GetUi()
		{
			return null;
		}

		/// <summary>
		/// Sets up the channel's fields for this document type.
		/// </summary>
		public virtual void Execute(OutputChannel channel)
		{
		}

		/// <summary>
		/// Opens the settings dialog of the document type; Cancel when it has none.
		/// </summary>
		public virtual DialogResult OpenPropertiesDialog(OutputChannel channel)
		{
			return DialogResult.Cancel;
		}
	}
}
